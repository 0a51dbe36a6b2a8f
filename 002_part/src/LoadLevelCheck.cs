/*
 * Hides this object unless SaveLevel is zero or above and at least one save file exists.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class LoadLevelCheck : MonoBehaviour
{
    public virtual void OnEnable()
    {
        int rLevelToLoad = PlayerPrefs.GetInt("SaveLevel");
        int saveLevels = 0;
        // For SaveLevel 3 this checks DTSQ_3.txt, then the auto save, then the user save; the
        // else-if chain counts at most one.
        if (ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", rLevelToLoad), ".txt"))) saveLevels++; else if (ES2.Exists("AutoEasySave.txt")) saveLevels++; else if (ES2.Exists("UserEasySave.txt")) saveLevels++;
        if ((rLevelToLoad < 0) || (saveLevels <= 0)) gameObject.SetActive(false);
    }
}
