using UnityEngine;
using System.Collections;
using System;
using System.Runtime.InteropServices;
using System.Reflection;

[RequireComponent(typeof(SaveGameManagerHelper))]
[ExecuteInEditMode]
public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or lazily by the instance getter; a second manager's Awake leaves this pointing
    /// at the first.
    /// </summary>
    private static SaveGameManager s_Instance = null;
    private bool restoredGame;
    private bool initialized;
    public delegate string AssetPathHelperDelegate(UnityEngine.Object o);
    public AssetPathHelperDelegate getAssetPath;

    public GameDataSaver[] saveObjs = new GameDataSaver[0];
    int statIndex;
    private ArrayList dynamicSaveObjs = new ArrayList();
    private ArrayList dynChildren = new ArrayList();
    int dynIndex;
    private ArrayList persistentSaveObjs = new ArrayList();
    int persistIndex;
    private float oldTimeScale;
    public static SaveGameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                // A new manager object is created only in the editor outside play mode; at runtime
                // this can return null when none is in the scene.
                s_Instance = FindObjectOfType(typeof(SaveGameManager)) as SaveGameManager;
                if (s_Instance == null && Application.isEditor && !Application.isPlaying)
                {
                    GameObject go = new GameObject();
                    go.name = "Save Game Manager";
                    s_Instance = go.AddComponent(typeof(SaveGameManager)) as SaveGameManager;
                }
            }
            return s_Instance;
        }
    }

    public static bool Exists()
    {
        if (s_Instance != null)
        {
            return true;
        }
        return false;
    }

    void Awake()
    {
        // don't allow double instances
        if (s_Instance != null)
        {
            return;
        }
        s_Instance = this;
    }
    void Start()
    {
        // Persistent and dynamic objects must be collected before any load, or Load would find
        // empty lists and skip them.
        ScanSceneForPersistentSavables();

        // check for load on level start
        if (SaveGameMaster.saveGameLoaded)
        {
            // A load requested from another scene runs here, after that scene's objects have
            // started.
            Load(SaveGameMaster.GetActiveProfile(), SaveGameMaster.saveGameNum);
        }

        // Set before the queue runs so callbacks registered during it are called at once instead
        // of being lost by the Clear.
        initialized = true;
        CallLoadDelegateQueue();
    }
    public void Save(string profile, int saveNum)
    {
		// Slot index must be selected before any key is written, since every later SetString goes
		// to this slot.
		Debug.LogWarning("SaveGameManager.Save(" + profile + ", " + saveNum + ")");

        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        // pause game while saving
        oldTimeScale = Time.timeScale;
        // Time is frozen so objects do not move between the first and last object being written;
        // restored before Flush.
        Time.timeScale = 0;

        // Pre-save callbacks run once and are then discarded, so listeners must re-register for
        // each save.
        CallSaveDelegateQueue();


        // prepare object list for save
        PrepareList();

        // go through each saveObj and tell them to save
        statIndex = 0;
        dynIndex = 0;
        persistIndex = 0;
        // manually placed saveObjs first
        if (saveObjs != null)
        {
            statIndex = 0;
            while (statIndex < saveObjs.Length)
            {
                // Manual objects are keyed by array position, so the order of saveObjs must match
                // between save and load; a destroyed one keeps its place and is skipped.
                if (saveObjs[statIndex] != null)
                    saveObjs[statIndex].Save(profile, saveNum, statIndex.ToString());
                statIndex++;
            }
        }
        // dynamically created saveObjs next
        for (int i = 0; i < dynamicSaveObjs.Count; i++)
        {
            if (((GameDataSaver)dynamicSaveObjs[i]) == null)
            {
                continue;
            }
            ((GameDataSaver)dynamicSaveObjs[i]).Save(profile, saveNum, "dyn" + dynIndex);
            dynIndex++;
        }
        // persistent objects last
        // assign them a key so they can be loaded back
        string key = profile + "." + saveNum + ".";
        persistIndex = 0;
        while (persistIndex < persistentSaveObjs.Count)
        {
            string namekey = key + ((GameDataSaver)persistentSaveObjs[persistIndex]).gameObject.name;
            // Each persistent object is listed as "profile.slot.named<i>" and saved under its
            // GameObject name, so names must be unique.
            PreviewLabs.PlayerPrefs.SetString(key + "named" + persistIndex, namekey);
            ((GameDataSaver)persistentSaveObjs[persistIndex]).Save(profile, saveNum, ((GameDataSaver)persistentSaveObjs[persistIndex]).gameObject.name);
            persistIndex++;
        }

        // resume game
        Time.timeScale = oldTimeScale;

        // Nothing reaches storage until this flush of the selected slot.
        PreviewLabs.PlayerPrefs.Flush(saveNum);

        Debug.LogWarning("Save finished and flushed!");
    }


    public void Load(string profile, int saveNum)
    {
		Debug.LogWarning("SaveGameManager.Load(" + profile + ", " + saveNum + ")");

        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        string prekey = profile + "." + saveNum + ".";

        string namekey;
        string objectName;
        GameObject dynObj;
        GameDataSaver sw;
        bool isDone = false;

        statIndex = 0;
        dynIndex = 0;
        persistIndex = 0;

        // clear the flag in SaveGameMaster. We don't need it anymore.
        SaveGameMaster.UnsetSaveGameLoadedFlag();

        restoredGame = true;

        // pause game while loading
        oldTimeScale = Time.timeScale;
        Time.timeScale = 0;

        PrepareList();

        // go through each saveObj and tell them to load
        // manually placed objects first
        if (saveObjs != null)
        {
            statIndex = 0;
            while (statIndex < saveObjs.Length)
            {
                if (saveObjs[statIndex] != null)
                    saveObjs[statIndex].Load(profile, saveNum, statIndex.ToString());
                statIndex++;
            }
        }
        // dynamically created objects next
        dynIndex = 0;
        // Reads dyn0, dyn1, ... until a name key is missing; a prefab not found still advances the
        // index so later entries load.
        while (!isDone)
        {
            namekey = prekey + "dyn" + dynIndex + ".";
            if (PreviewLabs.PlayerPrefs.HasKey(namekey + "name"))
            {
                objectName = PreviewLabs.PlayerPrefs.GetString(namekey + "name");
                dynObj = GetPrefabByName(objectName);
                if (dynObj != null)
                {
                    dynObj = (GameObject)Instantiate(dynObj);
                    sw = (GameDataSaver)dynObj.GetComponent(typeof(GameDataSaver));
                    // Loaded before Start so Start sees the restored state; Start is then called
                    // explicitly.
                    sw.Load(profile, saveNum, "dyn" + dynIndex);
                    sw.Start();
                }

                dynIndex++;
                continue;
            }
            isDone = true;
        }
        // lastly persistent objects
        persistIndex = 0;
        while (persistIndex < persistentSaveObjs.Count)
        {
            if (persistentSaveObjs[persistIndex] != null)
            {
                ((GameDataSaver)persistentSaveObjs[persistIndex]).Load(profile, saveNum, ((GameDataSaver)persistentSaveObjs[persistIndex]).gameObject.name);
            }
            else
            {
                // Removing here shifts the next element into this index, which the increment then
                // skips.
                persistentSaveObjs.RemoveAt(persistIndex);
            }
            persistIndex++;
        }

        // Runs after every object is loaded or spawned, because saved references may point at any
        // of them.
        ResolveReferences();

        // resume game
        Time.timeScale = oldTimeScale;

        Debug.LogWarning("Game was LOADED!");
    }

    /// <summary>
    /// Returns the correct prefab by its name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    protected GameObject GetPrefabByName(string name)
    {
        if (prefabNames == null)
        {
            return null;
        }

        for (int i = 0; i < prefabNames.Length; i++)
        {
            if (prefabNames[i] == name)
            {
                return (prefabs[i]);
            }
        }

        return null;
    }


    public static bool SaveGameExists(string profile, int saveNum)
    {
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        // Existence is marked by the "keyExists" key that SaveGameMaster.Save writes.
        if (PreviewLabs.PlayerPrefs.HasKey(profile + "." + saveNum + ".keyExists"))
        {
            return (true);
        }
        return false;
    }


    public void AddDynamicChildren(ArrayList children)
    {
        dynChildren.AddRange(children);
    }

    /// <summary>
    /// Returns a 1-based position in the list it joined, or 0 when the component is destroyed as a
    /// second saver on the same GameObject.
    /// </summary>
    public int AddSaveObject(GameDataSaver o)
    {
        // if it's a dynamic object (with a name that ends in "(Clone)") then we want to add it to the dynamicSaveObjs list instead
        if (IsDynamic(o))
        {
            return AddDynamicSaveObject(o);
        }

        // check to see if this SaveObject has already registered itself
        for (int i = 0; i < saveObjs.Length; i++)
        {
            if (saveObjs[i] == o)
            {
                return i + 1;
            }
        }

        // this SaveObject hasn't registered with the manager, so it's either the first one or a new one that can be added
        if (saveObjs.Length < 1)
        {
            // this is the first object reporting for duty
            saveObjs = new GameDataSaver[1];
            saveObjs[0] = o;
            return 1;
        }

        // check for a placeholder
        if (saveObjs[saveObjs.Length - 1] == null)
        {
            saveObjs[saveObjs.Length - 1] = o;
            return (saveObjs.Length);
        }

        for (int i = 0; i < saveObjs.Length; i++)
        {
            // Only one saver per GameObject is kept in the manual list.
            if (saveObjs[i] != null && saveObjs[i].gameObject == o.gameObject)
            {
                DestroyImmediate(o);
                return 0;
            }
        }

        // no placeholders available, so add it to the stack
        GameDataSaver[] tmp = saveObjs;
        saveObjs = new GameDataSaver[saveObjs.Length + 1];
        tmp.CopyTo(saveObjs, 0);
        saveObjs[saveObjs.Length - 1] = o;

        return (saveObjs.Length);

    }


    /// <summary>
    /// Returns a 1-based index; a repeated registration returns the existing position without
    /// re-adding.
    /// </summary>
    protected int AddDynamicSaveObject(GameDataSaver o)
    {
        // check for a duplicate first
        for (int i = 0; i < dynamicSaveObjs.Count; i++)
        {
            if (dynamicSaveObjs[i].Equals(o))
            {
                return i + 1;
            }
        }

        // Marks the saver as dynamic so its own code can tell it was spawned.
        o.IsDynamic = true;
        dynamicSaveObjs.Add(o);
        return (dynamicSaveObjs.Count);
    }


    /// <summary>
    /// Every saver in the scene not already in saveObjs becomes dynamic or persistent, depending on
    /// its captured name.
    /// </summary>
    protected void ScanSceneForPersistentSavables()
    {
        bool isPlaceholder = false;
        UnityEngine.Object[] tmp = FindObjectsOfType(typeof(GameDataSaver));
        for (int i = 0; i < tmp.Length; i++)
        {
            isPlaceholder = false;
            // check for placeholders
            for (int j = 0; j < saveObjs.Length; j++)
            {
                if (saveObjs[j] == (GameDataSaver)tmp[i])
                {
                    isPlaceholder = true;
                    break;
                }
            }
            if (!isPlaceholder)
            {
                if (IsDynamic(((GameDataSaver)tmp[i])))
                {
                    AddDynamicSaveObject(((GameDataSaver)tmp[i]));
                }
                else
                {
                    persistentSaveObjs.Add(((GameDataSaver)tmp[i]));
                }
            }
        }
    }
    protected bool IsDynamic(GameDataSaver o)
    {
        // Objects created with Instantiate get "(Clone)" appended, which is how spawned objects
        // are told apart.
        return o.CapturedName.EndsWith("(Clone)");
    }


    public void RemoveSaveObject(GameDataSaver o)
    {
        // try to resolve it first in the basic array
        for (int i = 0; i < saveObjs.Length; i++)
        {
            if (saveObjs[i] == o)
            {
                saveObjs[i] = null;
                // The null keeps the object's place, so the savers after it keep their keys.
                PrepareList();
                return;
            }
        }


        dynamicSaveObjs.Remove(o);

    }


    /// <summary>
    /// Removes destroyed entries from all three lists and gives every remaining saver a GUID; also
    /// run from OnDrawGizmos in the editor.
    /// </summary>
    protected void PrepareList()
    {
        GameDataSaver obj;
        // manual objects first
        if (saveObjs != null)
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < saveObjs.Length; i++)
            {
                obj = saveObjs[i];
                if (obj == null)
                {
                    list.Add(null);
                    continue;
                }
                if (obj.gameObject == null)
                {
                    list.Add(null);
                    continue;
                }

                // validate the GUID for the object. If it doesn't already have one, then we want to give it one and save it to the GO
                if (obj.ObjGUID == Guid.Empty)
                {
                    obj.ObjGUID = Guid.NewGuid();
                }

                list.Add(obj);
            }
            // Rebuilt with a null in place of each destroyed saver, so indices used as save keys stay.
            saveObjs = (GameDataSaver[])list.ToArray(typeof(GameDataSaver));
        }

        // now dynamic objects
        for (int i = 0; i < dynamicSaveObjs.Count; i++)
        {
            obj = (GameDataSaver)dynamicSaveObjs[i];
            if (obj == null)
            {
                dynamicSaveObjs.RemoveAt(i);
                i--;
                continue;
            }
            if (obj.gameObject == null)
            {
                dynamicSaveObjs.RemoveAt(i);
                i--;
                continue;
            }

            // validate the GUID for the object. If it doesn't already have one, then we want to give it one and save it to the GO
            if (obj.ObjGUID == Guid.Empty)
            {
                obj.ObjGUID = Guid.NewGuid();
            }
        }

        // persistent objects
        for (int i = 0; i < persistentSaveObjs.Count; i++)
        {
            obj = (GameDataSaver)persistentSaveObjs[i];
            if (obj == null)
            {
                persistentSaveObjs.RemoveAt(i);
                i--;
                continue;
            }
            if (obj.gameObject == null)
            {
                persistentSaveObjs.RemoveAt(i);
                i--;
                continue;
            }

            // validate the GUID for the object. If it doesn't already have one, then we want to give it one and save it to the GO
            if (obj.ObjGUID == Guid.Empty)
            {
                obj.ObjGUID = Guid.NewGuid();
            }
        }
    }

    // prefab section
    protected string ExtractPrefabNameFromPath(string path)
    {
        // For "Assets/Prefabs/Crate.prefab" i is 15 and j is 20, giving "Crate"; a path without
        // ".prefab" makes j -1 and throws.
        int i = path.LastIndexOf('/') + 1, j;
        j = path.LastIndexOf(".prefab");
        return (path.Substring(i, j - i));
    }
    protected void ScanPrefabNames()
    {
        // The path helper is supplied from outside; without it the prefab names keep their last
        // values.
        if (getAssetPath == null)
        {
            return;
        }
        if (prefabs == null)
        {
            prefabs = new GameObject[0];
        }
        prefabNames = new string[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i] != null)
            {
                prefabNames[i] = ExtractPrefabNameFromPath(getAssetPath(prefabs[i]));
            }
        }
    }

    public GameObject[] prefabs = new GameObject[0];
    [HideInInspector]
    public string[] prefabNames = new string[0];

    // Referencing based components
    public EZReferenceID GetGOEZRef(GameObject go)
    {
        if (go == null)
        {
            return new EZReferenceID();
        }
        GameDataSaver sg = (GameDataSaver)go.GetComponent(typeof(GameDataSaver));
        if (sg == null)
        {
            return new EZReferenceID();
        }
        // Component index 0 stands for the GameObject itself.
        return new EZReferenceID(sg.ObjGUID, 0);
    }
    public EZReferenceID GetComponentEZRef(Component c)
    {
        if (c == null)
        {
            return new EZReferenceID();
        }
        GameDataSaver sg = (GameDataSaver)c.gameObject.GetComponent(typeof(GameDataSaver));
        if (sg == null)
        {
            return new EZReferenceID();
        }

        return new EZReferenceID(sg.ObjGUID, sg.GetComponentIndex(c));
    }

    /// <summary>
    /// Dynamic objects are searched first, then dynamic children, manual, and persistent; the first
    /// GUID match wins.
    /// </summary>
    protected GameDataSaver FindObjectByGUID(Guid guid)
    {
        // search dynamic objects first (we'll assume if the reference is to a dynamic object, that the object was probably created last)
        for (int i = 0; i < dynamicSaveObjs.Count; i++)
        {
            if (((GameDataSaver)dynamicSaveObjs[i]).ObjGUID == guid)
            {
                return ((GameDataSaver)dynamicSaveObjs[i]);
            }
        }

        // then check the dynamic children
        for (int i = 0; i < dynChildren.Count; i++)
        {
            if (((GameDataSaver)dynChildren[i]).ObjGUID == guid)
            {
                return ((GameDataSaver)dynChildren[i]);
            }
        }


        // search manual objects next
        for (int i = 0; i < saveObjs.Length; i++)
        {
            if (saveObjs[i] != null && saveObjs[i].ObjGUID == guid)
            {
                return (saveObjs[i]);
            }
        }

        // lastly check the persistent objects
        for (int i = 0; i < persistentSaveObjs.Count; i++)
        {
            if (((GameDataSaver)persistentSaveObjs[i]).ObjGUID == guid)
            {
                return ((GameDataSaver)persistentSaveObjs[i]);
            }
        }

        return null;
    }

    public float GetProgress()
    {
        if (saveObjs == null || dynamicSaveObjs == null || persistentSaveObjs == null)
        {
            return 0.0f;
        }

        // Counters from the last save or load over the current list sizes; for 3 manual, 2 dynamic
        // and 5 persistent with 5 done this is 0.5. Empty lists give 0/0, which is NaN.
        return ((statIndex + dynIndex + persistIndex) / (float)(saveObjs.Length + dynamicSaveObjs.Count + persistentSaveObjs.Count));
    }


    public bool RestoredGame
    {
        get { return restoredGame; }
    }
    public bool Initialized
    {
        get { return initialized; }
    }


    // wait for delegate to finish checking references
    public delegate void FinishedLoadingDelegate();
    ArrayList loadDelegateQueue = new ArrayList();
    /// <summary>
    /// Before Start has run the callback is queued; afterwards it runs at once.
    /// </summary>
    public void CallWhenDoneLoading(FinishedLoadingDelegate del)
    {
        if (initialized)
        {
            del();
        }
        else
        {
            loadDelegateQueue.Add(del);
        }
    }
    protected void CallLoadDelegateQueue()
    {
        for (int i = 0; i < loadDelegateQueue.Count; i++)
        {
            ((FinishedLoadingDelegate)loadDelegateQueue[i])();
        }
        loadDelegateQueue.Clear();
    }



    public void OnDrawGizmos()
    {
        PrepareList();
        ScanPrefabNames();
    }



    // called before saving begins
    public delegate void SavePrepDelegate();
    ArrayList saveDelegateQueue = new ArrayList();
    public void CallBeforeSave(SavePrepDelegate del)
    {
        saveDelegateQueue.Add(del);
    }
    protected void CallSaveDelegateQueue()
    {
        for (int i = 0; i < saveDelegateQueue.Count; i++)
        {
            ((SavePrepDelegate)saveDelegateQueue[i])();
        }
        saveDelegateQueue.Clear();
    }


    protected struct REF_QUEUE_ITEM
    {
        public System.Object member;
        public EZReferenceID[] IDs;
        public System.Object component;
    }
    protected ArrayList refQueue = new ArrayList();
    /// <summary>
    /// Queued until ResolveReferences, since the target may not exist until every object has
    /// loaded.
    /// </summary>
    public void AddEZRef(System.Object field, EZReferenceID id, System.Object comp)
    {
        REF_QUEUE_ITEM newRef;

        newRef.member = field;
        newRef.IDs = new EZReferenceID[1];
        newRef.IDs[0] = id;
        newRef.component = comp;

        refQueue.Add(newRef);
    }
    public void AddEZRefArray(System.Object field, string[] ids, System.Object comp)
    {
        REF_QUEUE_ITEM newRef;
        newRef.member = field;
        newRef.component = comp;

        newRef.IDs = new EZReferenceID[ids.Length];
        for (int i = 0; i < newRef.IDs.Length; i++)
        {
            // Each string must be in the "guid<TAB>index" form written by EZReferenceID.ToString.
            newRef.IDs[i] = new EZReferenceID(ids[i]);
        }

        refQueue.Add(newRef);
    }
    protected void ResolveReferences()
    {
        REF_QUEUE_ITEM i;
        GameDataSaver go;
        object comp;
        Type aType;
        ArrayList objs = new ArrayList();
        bool isArray = false;

        // loop through all items in the reference queue
        for (int refIndex = 0; refIndex < refQueue.Count; refIndex++)
        {
            i = (REF_QUEUE_ITEM)refQueue[refIndex];

            // get member type, and determine if it's an array
            isArray = false;
            if (i.member is FieldInfo)
            {
                isArray = ((FieldInfo)i.member).FieldType.IsArray;
            }
            else
            {
                isArray = ((PropertyInfo)i.member).PropertyType.IsArray;
            }


            // clear objs
            objs.Clear();

            // loop through the array of IDs to find all referenced objects
            for (int r = 0; r < i.IDs.Length; r++)
            {
                go = FindObjectByGUID(i.IDs[r].objGUID);
                if (go == null)
                {
                    // can't find the GO (has it been destroyed?)
                    continue;
                }

                comp = go.GetComponentAt(i.IDs[r].componentIndex);
                if (comp == null)
                {
                    // if couldn't find the component on the GO (has it been destroyed?)
                    continue;
                }

                objs.Add(comp);
            }

            // if we've collected any objects, then it's time to report them back to whatever object needed them
            if (objs.Count < 1)
            {
                continue;
            }

            // determine type of objects to convert it to an array
            aType = typeof(GameObject);
            if (objs[0] is GameObject)
            {
                aType = typeof(GameObject);
            }
            else if (objs[0] is Transform)
            {
                aType = typeof(Transform);
            }
            else
            {
                aType = isArray ? ((i.member is FieldInfo) ? ((FieldInfo)i.member).FieldType : ((PropertyInfo)i.member).PropertyType).GetElementType() : typeof(Component);
            }

            // now report back the object(s)
            if (i.member is FieldInfo)
            {
                // the member is a field
                if (isArray)
                {
                    // the field is an array
                    ((FieldInfo)i.member).SetValue(i.component, objs.ToArray(aType));
                }
                else
                {
                    // the field is a regular field
                    ((FieldInfo)i.member).SetValue(i.component, (objs[0]));
                }
            }
            else
            {
                // the member is a propertyinfo
                if (isArray)
                {
                    // setting to array
                    ((PropertyInfo)i.member).SetValue(i.component, objs.ToArray(aType), null);
                }
                else
                {
                    // regular object
                    ((PropertyInfo)i.member).SetValue(i.component, (objs[0]), null);
                }
            }
        }
    }
}
