using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ESDoorSaver : MonoBehaviour
{
    
    /*
    ESDoorSaver()
    Constructor for the Door saver.
    */
    public ESDoorSaver()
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
        doorInfo = GetComponent(typeof(DoorInfo)) as DoorInfo;
    }

    public string objectName = null;

    public DoorInfo doorInfo = null;

    
    /*
    EasySave(SaveMessage saveMessage)
    Saves all Door variables to the save file.
    */
    public virtual void EasySave(SaveMessage saveMessage)
    {
        // Refreshes the name and DoorInfo component before building the tags.
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // Active state, open flag and key ID are saved under the same name-based prefix, so door
        // names must be unique within a file.
        ES2.Save(this.gameObject.activeInHierarchy, baseTag + "?tag=Door" + objectName + "IsActive");
        ES2.Save(doorInfo.bOpen, baseTag + "?tag=Door" + objectName + "bOpen");
        ES2.Save(doorInfo.keyID, baseTag + "?tag=Door" + objectName + "keyID");
    }

    
    /*
    EasyLoad(SaveMessage saveMessage)
    Loads all Door variables from the save file.
    */
    public virtual void EasyLoad(SaveMessage saveMessage)
    {
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // All three tags are read without existence checks, so loading a file that lacks this
        // door's entries is not guarded against.
        this.gameObject.SetActive(ES2.Load<bool>(baseTag + "?tag=Door" + objectName + "IsActive"));
        doorInfo.bOpen = ES2.Load<bool>(baseTag + "?tag=Door" + objectName + "bOpen");
        doorInfo.keyID = ES2.Load<int>(baseTag + "?tag=Door" + objectName + "keyID");
    }

    public virtual void Main()
    {
    }

}
