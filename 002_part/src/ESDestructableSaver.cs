using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ESDestructableSaver : MonoBehaviour
{
    
    /*
    ESDestructableSaver()
    Constructor for the Destructable saver.
    */
    public ESDestructableSaver()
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
        destructableInfo = GetComponent(typeof(DestructableInfo)) as DestructableInfo;
    }

    public string objectName = null;

    public DestructableInfo destructableInfo = null;

    
    /*
    EasySave(SaveMessage saveMessage)
    Saves all Destructable variables to the save file.
    */
    public virtual void EasySave(SaveMessage saveMessage)
    {
        // Re-reads the name and DestructableInfo so the keys match those used when loading.
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // activeInHierarchy is also false when a parent is inactive, so a destroyed or hidden
        // parent makes this object load as inactive.
        ES2.Save(this.gameObject.activeInHierarchy, baseTag + "?tag=Destructable" + objectName + "IsActive");
        ES2.Save(destructableInfo.durability, baseTag + "?tag=Destructable" + objectName + "durability");
    }

    
    /*
    EasyLoad(SaveMessage saveMessage)
    Loads all Destructable variables from the save file.
    */
    public virtual void EasyLoad(SaveMessage saveMessage)
    {
        InitInfos();
        string baseTag = null;
        if (saveMessage.iIndex == 0) { baseTag = "DTSQ_" + saveMessage.iLevelNum + ".txt"; }
        else if (saveMessage.iIndex == 1) { baseTag = "AutoEasySave.txt"; }
        else baseTag = "UserEasySave.txt";
        // Loading reactivates or deactivates the object before durability is restored, and it
        // assumes both tags exist.
        this.gameObject.SetActive(ES2.Load<bool>(baseTag + "?tag=Destructable" + objectName + "IsActive"));
        destructableInfo.durability = ES2.Load<int>(baseTag + "?tag=Destructable" + objectName + "durability");
    }

    public virtual void Main()
    {
    }

}
