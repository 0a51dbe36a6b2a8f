using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ESCagesSaver : MonoBehaviour
{
    
    /*
    ESCagesSaver()
    Constructor for the Lightning Cage saver.
    */
    public ESCagesSaver()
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
        lightningCage = GetComponent(typeof(LightningCage)) as LightningCage;
    }

    public string objectName = null;

    public LightningCage lightningCage = null;

    
    /*
    EasySave(SaveMessage saveMessage)
    Saves all Lightning Cage variables to the save file.
    */
    public virtual void EasySave(SaveMessage saveMessage)
    {
        // Refreshes the name and component before saving, so a renamed object or a later-added
        // component is picked up.
        InitInfos();
        string baseTag = null;
        // The file is picked by iIndex: 0 gives a per-level file such as "DTSQ_3.txt" for level 3,
        // 1 gives the autosave, and any other value gives the user save.
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        Debug.Log("Saving LightningCage GO: " + lightningCage.bCageActive + ", " + lightningCage.gCagePhase);
        // Each tag is the type prefix plus the GameObject name plus the field, so two cages with
        // the same name would overwrite each other's values.
        ES2.Save(lightningCage.bCageActive, baseTag + "?tag=LightningCage" + objectName + "bCageActive");
        ES2.Save(lightningCage.gCagePhase, baseTag + "?tag=LightningCage" + objectName + "gCagePhase");
    }

    
    /*
    EasyLoad(SaveMessage saveMessage)
    Loads all Lightning Cage variables from the save file.
    */
    public virtual bool EasyLoad(SaveMessage saveMessage)
    {
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        Debug.Log("Loading: " + objectName);
        // There is no existence check here, so every tag must have been written by EasySave into
        // the same file before this is called.
        lightningCage.bCageActive = ES2.Load<bool>(baseTag + "?tag=LightningCage" + objectName + "bCageActive");
        lightningCage.gCagePhase = ES2.Load<int>(baseTag + "?tag=LightningCage" + objectName + "gCagePhase");
        // Returns true once both values have been assigned; a load that does not complete never
        // reaches this line.
        return true;
    }

    public virtual void Main()
    {
    }

}
