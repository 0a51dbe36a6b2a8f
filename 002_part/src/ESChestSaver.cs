/*
 * Saves and restores a chest's active state and transform through ES2, keyed by the object's name.
 * InitInfos caches the name and the ChestInfo component at Awake. EasySave reads that cached name,
 * while EasyLoad refreshes it first. Both methods must pick the same file and build identical
 * tags, so a value written by one is found by the other.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ESChestSaver : MonoBehaviour
{
    
    /*
    ESChestSaver()
    Constructor for the Chest saver.
    */
    public ESChestSaver()
    {
    }

    
    /*
    Awake()
    Sets additional variables at first awake.
    */
    public virtual void Awake()
    {
        InitInfos();
    }

    
    /*
    InitInfos()
    Initializes additional variables at first awake.
    */
    public virtual void InitInfos()
    {
        objectName = this.gameObject.name;
        chestInfo = GetComponent(typeof(ChestInfo)) as ChestInfo;
    }

    public string objectName = null;

    public ChestInfo chestInfo = null;

    
    /*
    EasySave(SaveMessage saveMessage)
    Saves all Chest variables to the save file.
    */
    public virtual void EasySave(SaveMessage saveMessage)
    {
        string baseTag = null;
        // iIndex 0 selects a per-level file named with iLevelNum, 1 the auto save file, and any
        // other value the user save file; EasyLoad repeats this choice exactly.
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // Tags join "Chest", the object name and the field, so chests sharing a name share entries
        // in one file.
        ES2.Save(this.gameObject.activeInHierarchy, baseTag + "?tag=Chest" + objectName + "IsActive");
        ES2.Save(transform, baseTag + "?tag=Chest" + objectName + "tTransform");
    }

    
    /*
    EasyLoad(SaveMessage saveMessage)
    Loads all Chest variables from the save file.
    */
    public virtual void EasyLoad(SaveMessage saveMessage)
    {
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // A chest with no saved active flag keeps its scene state, and its transform is not read
        // either.
        if (!ES2.Exists(baseTag + "?tag=Chest" + objectName + "IsActive")) { return; }
        Debug.Log("Loading Chest: " + objectName + " " + (ES2.Load<bool>(baseTag + "?tag=Chest" + objectName + "IsActive")));
        this.gameObject.SetActive(ES2.Load<bool>(baseTag + "?tag=Chest" + objectName + "IsActive"));
        // The saved transform is loaded into the existing component, and only when its tag was
        // written.
        if (ES2.Exists(baseTag + "?tag=Chest" + objectName + "tTransform")) { ES2.Load<Transform>(baseTag + "?tag=Chest" + objectName + "tTransform", this.transform); }
        Debug.Log("Chest Position: " + transform.position);
    }

    public virtual void Main()
    {
    }

}
