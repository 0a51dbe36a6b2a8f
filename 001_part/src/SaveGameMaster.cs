/*
 * Coordinates save slots and player profiles stored through PreviewLabs.PlayerPrefs. Slot keys
 * take the form profile, dot, slot number, dot, field, and profiles are kept under consecutive
 * profile0, profile1 keys. Each slot access first calls SetSaveIndex so the store addresses that
 * slot. Save writes the slot's metadata, then hands object data to SaveGameManager.Save, which
 * flushes the slot. Load reads the slot's stored scene and either calls SaveGameManager.Load
 * directly, or loads that scene and leaves static state that SaveGameManager.Start reads to finish
 * the load.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.Remoting;

public class SaveGameMaster : MonoBehaviour
{

    public enum SAVE_TIER
    {
        SAVEGAME,
        PROFILE,
        GLOBAL
    }

    /// <summary>
    /// The one live instance, set in Awake or created by the instance getter.
    /// </summary>
    static private SaveGameMaster s_Instance;

    public bool autoSaveOnExit = false;

    /// <summary>
    /// Filled by Load from the slot's stored scene, not by Save.
    /// </summary>
    static protected string m_lastSavedSceneName;
    static protected int m_lastSavedSceneNum;

    /// <summary>
    /// Set by Load; SaveGameManager.Start reads it after a scene change, and SaveGameManager.Load
    /// clears it through UnsetSaveGameLoadedFlag.
    /// </summary>
    static protected bool m_saveGameLoaded = false;

    /// <summary>
    /// The scene currently running, refreshed in Awake and OnLevelWasLoaded; Save stores these as
    /// the slot's scene.
    /// </summary>
    static protected string m_lastLoadedSceneName;
    static protected int m_lastLoadedSceneNum;

    /// <summary>
    /// Slot last passed to Save or Load, which SaveGameManager.Start uses when it finishes a
    /// pending load.
    /// </summary>
    [HideInInspector]
    public static int saveGameNum;
    static protected string saveGameProfile = "";

    public int autoSaveSlot;

    /// <summary>
    /// When no SaveGameMaster is found, a new GameObject carrying one is created, in play mode as
    /// well as edit mode; in edit mode an error is logged first.
    /// </summary>
    public static SaveGameMaster instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SaveGameMaster)) as SaveGameMaster;
                if (s_Instance == null)
                {
                    if (Application.isEditor && !Application.isPlaying)
                    {
                        Debug.LogError("Could not locate a SaveGameMaster object. You have to have exactly one GameMaster in the scene.");
                    }
                    GameObject go = new GameObject();
                    go.name = "Save Game Master";
                    s_Instance = go.AddComponent(typeof(SaveGameMaster)) as SaveGameMaster;
                }
            }

            return s_Instance;
        }
    }

    public virtual void Awake()
    {
        // A second component destroys only itself, not its GameObject, so the first instance stays
        // authoritative.
        if (s_Instance != null && s_Instance != this)
        {
            // no double instancing!
            GameObject.Destroy(this);
            return;
        }

        s_Instance = this;

        // Recorded at startup so a Save made before any level change still has a scene to store.
        m_lastLoadedSceneName = Application.loadedLevelName;
        m_lastLoadedSceneNum = Application.loadedLevel;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// MonoBehavior callback - fired after level has loaded - records the loaded scene
    /// </summary>
    void OnLevelWasLoaded()
    {
        m_lastLoadedSceneName = Application.loadedLevelName;
        m_lastLoadedSceneNum = Application.loadedLevel;
    }

    public virtual void Save(string profile, int saveNum, string saveName)
    {
		Debug.LogWarning("SaveGameMaster.Save(" + profile + ", " + saveNum + ")");

        // Selects the slot in the store before any of its keys are cleared or written.
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        SetActiveProfile(profile);
        saveGameNum = saveNum;

        // For profile "p1" and slot 2 this is "p1.2.", giving keys such as "p1.2.name".
        string key = profile + "." + saveNum + ".";

        // Without a manager, the active profile and saveGameNum have already changed but nothing
        // is written to the slot.
        if (SaveGameManager.Exists() == false)
        {
            Debug.Log("No manager!!");
            return;
        }

        // clear save first
        if (ClearSaveGame(profile, saveNum) == false)
        {
            Debug.Log("SaveGameMaster.js - Couldn't clear save when trying to save new game!");
        }

        // CreateProfile also makes the profile active, which SetActiveProfile above has already
        // done.
        if (SaveGameMaster.FindProfileNum(profile) == -1)
        {
            SaveGameMaster.CreateProfile(profile);
        }
        // just to be sure that the dictionary is initialized (and that a save slot exists
        PreviewLabs.PlayerPrefs.SetInt(key + "keyExists", 1);

        // These fields are what Load and GetSaveGames read back; the timestamp uses DateTime's
        // default string format.
        PreviewLabs.PlayerPrefs.SetString(key + "name", saveName);
        PreviewLabs.PlayerPrefs.SetString(key + "timeStamp", DateTime.Now.ToString());
        PreviewLabs.PlayerPrefs.SetString(key + "sceneName", m_lastLoadedSceneName);
        PreviewLabs.PlayerPrefs.SetInt(key + "sceneNum", m_lastLoadedSceneNum);




        if (SaveGameManager.instance != null)
        {
            // The manager writes each saver's data and then calls Flush for this slot, after the
            // metadata set above.
            SaveGameManager.instance.Save(profile, saveNum);
        }
        else
        {
            Debug.LogWarning("Manager is missing!");
        }
    }


    /// <summary>
    /// Checks slot existence by number alone through HasSave; the profile argument is not
    /// consulted, unlike SaveGameManager.SaveGameExists, which tests the keyExists key.
    /// </summary>
    public static bool SaveGameExists(string profile, int saveNum)
    {
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);
        return PreviewLabs.PlayerPrefs.HasSave(saveNum);
    }

    /// <summary>
    /// Scans profile0, profile1 and so on until the first missing key. With profile0 "a" and
    /// profile1 "b", "b" gives 1, and "c" stops at the missing profile2 and gives -1.
    /// </summary>
    public static int FindProfileNum(string profile)
    {
        bool done = false;
        int i = 0;
        while (!done)
        {
            if (PreviewLabs.PlayerPrefs.HasKey("profile" + i))
            {
                if (PreviewLabs.PlayerPrefs.GetString("profile" + i) == profile)
                {
                    return (i);
                }

                i++;
                continue;
            }
            done = true;
        }

        return (-1);
    }

    public virtual void Load(string profile, int saveNum)
    {
        // The active profile and saveGameNum are updated before the existence check, so they
        // change even when the slot is missing.
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        SetActiveProfile(profile);
        saveGameNum = saveNum;

        if (!SaveGameExists(profile, saveNum))
        {
            return;
        }

        // Both values come from the stored save, so a save from another scene loads that scene first.
        string key = profile + "." + saveNum + ".";
        m_lastSavedSceneName = PreviewLabs.PlayerPrefs.GetString(key + "sceneName");
        m_lastSavedSceneNum = PreviewLabs.PlayerPrefs.GetInt(key + "sceneNum");

        // Set before a scene change so SaveGameManager.Start in the new scene calls Load with the
        // active profile and saveGameNum.
        m_saveGameLoaded = true;

        // Scenes are compared by name only; a match loads into the running scene without reloading
        // it.
        if (Application.loadedLevelName != m_lastSavedSceneName)
        {
            Application.LoadLevel(m_lastSavedSceneName);
        }
        else if (SaveGameManager.instance != null)
        {
            SaveGameManager.instance.Load(profile, saveNum);
        }
    }

    public static void ClearAllSaves(string profile)
    {
        ClearAllSaves(profile, 0);
    }
    /// <summary>
    /// Deletes slots from 0 upward until Delete fails at an index at or past atLeastToSlot. With
    /// atLeastToSlot 3 and slots 0 and 2 present: 0 is deleted, 1 fails but is below 3, 2 is
    /// deleted, and 3 fails and ends the loop. A slot past the first gap beyond atLeastToSlot
    /// survives.
    /// </summary>
    public static void ClearAllSaves(string profile, int atLeastToSlot)
    {
        int i = 0;
        bool isDone = false;

        while (!isDone)
        {
            if (ClearSaveGame(profile, i))
            {
                i++;
                continue;
            }

            if (i < atLeastToSlot)
            {
                i++;
                continue;
            }

            isDone = true;
        }
    }

    static public bool ClearSaveGame(string profile, int saveNum)
    {
        // Deletes the whole slot by number; the profile argument is not used.
        return (PreviewLabs.PlayerPrefs.Delete(saveNum));
    }



    /// <summary>
    /// Returns false for an existing name; otherwise appends the name at the first free profile
    /// index and makes it active.
    /// </summary>
    static public bool CreateProfile(string profile)
    {
        int i = FindProfileNum(profile);
        if (i != -1)
        {
            // profile already exists!
            return false;
        }

        // insert new profile into the profile list
        PreviewLabs.PlayerPrefs.SetString("profile" + GetNextProfileSlot(), profile);

        SetActiveProfile(profile);
        return true;
    }

    public static void DeleteProfile(string profile)
    {
        DeleteProfile(profile, 0);
    }
    /// <summary>
    /// Only clears save slots; the profileN entry stays, so FindProfileNum and GetProfiles still
    /// list the profile.
    /// </summary>
    public static void DeleteProfile(string profile, int atLeastToSlot)
    {
        ClearAllSaves(profile, atLeastToSlot);
    }

    public static String GetSaveName(string profile, int saveNum)
    {
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);
        // Gives "Empty" when the slot has no name key.
        return (PreviewLabs.PlayerPrefs.GetString(profile + "." + saveNum + ".name", "Empty"));
    }
    public static String GetSaveTimeStamp(string profile, int saveNum)
    {
        PreviewLabs.PlayerPrefs.SetSaveIndex(saveNum);

        return (PreviewLabs.PlayerPrefs.GetString(profile + "." + saveNum + ".timeStamp", "Empty"));
    }

    public static string[] GetProfiles()
    {
        string profile;
        ArrayList output = new ArrayList();

        // build the profile list
        int i = 0;
        while (PreviewLabs.PlayerPrefs.HasKey("profile" + i))
        {
            profile = PreviewLabs.PlayerPrefs.GetString("profile" + i);
            output.Add(profile);
            i++;
        }

        // No profiles gives null, not an empty array.
        if (output.Count < 1)
        {
            return null;
        }

        return ((string[])output.ToArray(typeof(string)));
    }

    public static SaveGameInfo[] GetSaveGames(string profile)
    {
        return GetSaveGames(profile, 0);
    }
    /// <summary>
    /// Returns an array containing the save info of each save file in the specified profile
    /// If no save files are found, then it will return null. 
    /// </summary>
    /// <param name="profile"></param>
    /// <param name="atLeastToSlot"></param>
    /// <returns></returns>
    public static SaveGameInfo[] GetSaveGames(string profile, int atLeastToSlot)
    {
        ArrayList output = new ArrayList();

        string key;
        SaveGameInfo sgInfo;
        int i = 0;

        while (true)
        {
            // Stops at the first missing slot at or past atLeastToSlot. With slots 0 and 2
            // present, atLeastToSlot 0 returns only slot 0, while atLeastToSlot 3 skips the gap at
            // 1, adds slot 2 and stops at 3. Returns null when nothing was found.
            if (!SaveGameExists(profile, i))
            {
                if (i >= atLeastToSlot)
                {
                    if (output.Count > 0)
                    {
                        return ((SaveGameInfo[])output.ToArray(typeof(SaveGameInfo)));
                    }
                    return null;
                }
            }
            else
            {
                PreviewLabs.PlayerPrefs.SetSaveIndex(i);

                // found one
                key = profile + "." + i + ".";

                sgInfo = new SaveGameInfo();

                // Existence is tested by slot number alone, but the fields are read under this
                // profile's key prefix.
                sgInfo.name = PreviewLabs.PlayerPrefs.GetString(key + "name");
                sgInfo.timeStamp = PreviewLabs.PlayerPrefs.GetString(key + "timeStamp");
                sgInfo.sceneName = PreviewLabs.PlayerPrefs.GetString(key + "sceneName");
                sgInfo.sceneNum = PreviewLabs.PlayerPrefs.GetInt(key + "sceneNum");
                // slot entry should always be valid...
                sgInfo.saveNum = i;

                output.Add(sgInfo);
            }
            i++;
        }

    }

    public static int GetSaveGameCount(string profile)
    {
        return GetSaveGameCount(profile, 0);
    }
    /// <summary>
    /// Returns a total of how many saves there are for a specific profile.
    /// </summary>
    /// <param name="profile"></param>
    /// <returns></returns>
    public static int GetSaveGameCount(string profile, int atLeastToSlot)
    {
        int output = 0;
        int i = 0;

        while (true)
        {
            // Uses the same stop rule as GetSaveGames. With slots 0, 1 and 4 and atLeastToSlot 0,
            // the count stops at slot 2 and returns 2.
            if (!SaveGameExists(profile, i))
            {
                if (i >= atLeastToSlot)
                {
                    return (output);
                }
            }
            else
            {
                output++;
            }
            i++;
        }

    }

    public static int GetNextSlotNum(string profile)
    {
        // Returns the first missing slot from 0 even if higher slots exist; with slots 0, 1 and 3
        // the result is 2.
        int i = 0;
        while (true)
        {
            if (!SaveGameExists(profile, i))
            {
                break;
            }
            i++;
        }
        return i;
    }

    /// <summary>
    /// Returns the profile count
    /// </summary>
    /// <returns></returns>
    public static int GetProfileCount()
    {
        // Counts profile keys before the first gap. Profiles are only ever added at the next free
        // index, so these stay consecutive.
        return GetNextProfileSlot();
    }

    /// <summary>
    /// Returns the next open profile slot
    /// </summary>
    /// <returns></returns>
    public static int GetNextProfileSlot()
    {
        // determine next slot...
        int i = 0;
        while (PreviewLabs.PlayerPrefs.HasKey("profile" + i))
        {
            i++;
        }

        return (i);
    }


    /// <summary>
    /// Sets an entry name for referencing a tier that has just been saved.
    /// Returns true if it was saved, or false if a key with the same entry is already represented
    /// </summary>
    /// <returns></returns>
    static public bool SetProfileTierKeyEntry(string profile, string tierKey)
    {
        // For profile "p1" and tierKey "opts" the entry is "p1.opts", looked for under p1.named0,
        // p1.named1 and so on. A match returns false; otherwise the entry is written at the first
        // free index.
        string key = profile + ".";
        string entryKey = profile + "." + tierKey;

        int i = 0;
        while (PreviewLabs.PlayerPrefs.HasKey(key + "named" + i))
        {
            if (entryKey == PreviewLabs.PlayerPrefs.GetString(key + "named" + i))
            {
                return false;
            }
            i++;
        }

        PreviewLabs.PlayerPrefs.SetString(key + "named" + i, entryKey);
        return true;
    }

    /// <summary>
    /// Sets an entry name for referencing a tier that has just been saved.
    /// Returns true if it was saved, or false if a key with the same entry is already represented
    /// </summary>
    /// <returns></returns>
    static public bool SetGlobalTierKeyEntry(string tierKey)
    {
        // Same registry scheme as SetProfileTierKeyEntry, under the fixed "^global." prefix
        // instead of a profile name.
        string key = "^global.";
        string entryKey = "^global." + tierKey;

        int i = 0;
        while (PreviewLabs.PlayerPrefs.HasKey(key + "named" + i))
        {
            if (entryKey == PreviewLabs.PlayerPrefs.GetString(key + "named" + i))
            {
                return false;
            }
            i++;
        }

        PreviewLabs.PlayerPrefs.SetString(key + "named" + i, entryKey);
        return true;
    }




    // save/load helper call

    static public void SetActiveProfile(string profile)
    {
        saveGameProfile = profile;
        // Stored so GetActiveProfile can recover it after a scene change, when
        // SaveGameManager.Start needs it.
        PreviewLabs.PlayerPrefs.SetString("ActiveProfile", profile);
    }
    static public string GetActiveProfile()
    {
        // Re-reads the store on every call and refreshes the cache, falling back to "*none*" when
        // no profile has been set.
        saveGameProfile = PreviewLabs.PlayerPrefs.GetString("ActiveProfile", "*none*");
        return saveGameProfile;
    }

    #region properties
    public static string lastSavedSceneName
    {
        get { return m_lastSavedSceneName; }
    }
    public static int lastSavedSceneNum
    {
        get { return m_lastSavedSceneNum; }
    }
    public static bool saveGameLoaded
    {
        get { return m_saveGameLoaded; }
    }
    public static void UnsetSaveGameLoadedFlag()
    {
        m_saveGameLoaded = false;
    }
    #endregion
}
