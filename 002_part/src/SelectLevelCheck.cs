/*
 * Hides this object when LastLevelUnlocked and SaveLevel are both 0, which includes keys never
 * saved, since GetInt returns 0 by default.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class SelectLevelCheck : MonoBehaviour
{
    public virtual void OnEnable()
    {
        int lastLevelUnlocked = PlayerPrefs.GetInt("LastLevelUnlocked");
        if ((lastLevelUnlocked == 0) && (PlayerPrefs.GetInt("SaveLevel") == 0)) gameObject.SetActive(false);
    }
}
