/*
 * Holds game settings as static fields and persists them in Unity PlayerPrefs, storing booleans as
 * the ints 0 and 1. LoadPlayerPrefs is the entry point. On a first run, detected by a
 * "hasInitialized" flag that is not 1, it writes the current static values out. On later runs it
 * reads them back, so the initial field values act as defaults only until that first save. The Set
 * helpers update a static and its stored key together. The component's Awake adds a mouse pointer
 * on desktop and web player platforms.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerPrefsScript : MonoBehaviour
{
    [NonSerialized]
    public static bool bFogOfWar = true;

    [NonSerialized]
    public static bool PCControls = true;

    [NonSerialized]
    public static bool transparentWalls = true;

    [NonSerialized]
    public static bool bBlobShadows = true;

    [NonSerialized]
    public static bool bSconces = true;

    [NonSerialized]
    public static bool bStreamFromWeb;

    [NonSerialized]
    public static bool bGodMode;

    [NonSerialized]
    public static bool bFirstTimeLeveledUp = false;

    [NonSerialized]
    public static bool bFirstTimeDying = false;

    [NonSerialized]
    public static float musicVol = 1f;

    [NonSerialized]
    public static float soundVol = 1f;

    [NonSerialized]
    public static bool[] bTrophies = null;

    [NonSerialized]
    public static int numTrophies = 25;

    [NonSerialized]
    public static int gCameraStyle = 0;

    [NonSerialized]
    public static int difficulty = 1;

    [NonSerialized]
    public static int numLevels = 15;

    [NonSerialized]
    public static EZGuiTypes ezGUIType;

    [NonSerialized]
    public static bool hasInitialized = false;

    [NonSerialized]
    public static bool bQuitToMain = false;

    [NonSerialized]
    public static DungeonLoadType gLoadType = DungeonLoadType.Initial;

    [NonSerialized]
    public static bool bWasFullScreen = false;

    [NonSerialized]
    public static bool tabletScreen = false;

    public PlayerPrefsScript() : base()
    {
    }

    public virtual void Awake()
    {
        RuntimePlatform platform = Application.platform;
        // The web players fall through to the pointer setup. Otherwise the Windows player, the
        // Windows editor, the OSX player and the OSX editor continue, and every other platform
        // returns without a pointer.
        if (platform != RuntimePlatform.WindowsWebPlayer && platform != RuntimePlatform.OSXWebPlayer)
        {
            switch (platform)
            {
                default:
                    if (platform != RuntimePlatform.OSXEditor)
                    {
                        return;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXPlayer:
                    break;
            }
        }
        // Loaded from Resources and renamed, since Instantiate appends "(Clone)" to the name.
        GameObject mousePointer = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Mouse Pointer"));
        mousePointer.name = "Mouse Pointer";
    }

    /// <summary>
    /// Coroutine that waits waitTime seconds before calling HideAdMobBanner.
    /// </summary>
    public virtual IEnumerator WaitAndHideAdMobBanner(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        HideAdMobBanner();
    }

    public static void LoadPlayerPrefs()
    {
        Debug.Log(RuntimeServices.op_Addition("Getting Prefs... ", Application.persistentDataPath));
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install this is false and
        // the else branch seeds every key.
        hasInitialized = GetBool("hasInitialized");
        if (hasInitialized)
        {
            Debug.Log("Reading Prefs...");
            // The value is read from "cameraStyle", the key first-run setup and the options write.
            gCameraStyle = PlayerPrefs.GetInt("cameraStyle");
            difficulty = PlayerPrefs.GetInt("iDifficulty");
            // Fog of war and transparent walls are set to true on every load rather than read from
            // storage.
            bFogOfWar = true;
            PCControls = GetBool("PCControls");
            bGodMode = GetBool("bGodMode");
            transparentWalls = true;
            bBlobShadows = GetBool("bBlobShadows");
            bSconces = GetBool("bSconces");
            musicVol = PlayerPrefs.GetFloat("musicVol");
            soundVol = PlayerPrefs.GetFloat("soundVol");
            // Cast back from the int that SetLoadType stores.
            gLoadType = (DungeonLoadType)PlayerPrefs.GetInt("gLoadType");
            bFirstTimeLeveledUp = GetBool("bFirstTimeLeveledUp");
            bFirstTimeDying = GetBool("bFirstTimeDying");
            bTrophies = PlayerPrefsX.GetBoolArray("bTrophies");
            // A null or empty trophy array is rebuilt with numTrophies false entries and saved.
            if (bTrophies == null || bTrophies.Length == 0)
            {
                Debug.Log("Reinitializing trophy array.");
                bTrophies = new bool[numTrophies];
                int i = 0;
                while (i < numTrophies)
                {
                    bTrophies[i] = false;
                    i++;
                }
                PlayerPrefsX.SetBoolArray("bTrophies", bTrophies);
            }
        }
        else
        {
            Debug.Log("Setting Prefs...");
            // The first run stores the current static values, which become the saved defaults that
            // later loads read.
            SetMusicVol(musicVol);
            SetSoundVol(soundVol);
            PlayerPrefs.SetInt("lastLevelCleared", 0);
            PlayerPrefs.SetInt("cameraStyle", gCameraStyle);
            PlayerPrefs.SetInt("iDifficulty", difficulty);
            SetBool("transparentWalls", true);
            SetBool("bFogOfWar", bFogOfWar);
            SetBool("PCControls", PCControls);
            SetBool("bGodMode", bGodMode);
            SetBool("bBlobShadows", bBlobShadows);
            SetBool("bSconces", bSconces);
            SetBool("bFirstTimeLeveledUp", bFirstTimeLeveledUp);
            SetBool("bFirstTimeDying", bFirstTimeDying);
            SetBool("AutoSave", true);
            PlayerPrefs.SetInt("SaveLevel", -1);
            bTrophies = new bool[numTrophies];
            int j = 0;
            while (j < numTrophies)
            {
                bTrophies[j] = false;
                j++;
            }
            PlayerPrefsX.SetBoolArray("bTrophies", bTrophies);
            // Written near the end, so the next LoadPlayerPrefs takes the read branch.
            SetBool("hasInitialized", true);
            SetLoadType(DungeonLoadType.Initial);
        }
    }

    public static void SetMusicVol(float value)
    {
        musicVol = value;
        PlayerPrefs.SetFloat("musicVol", value);
    }

    public static void SetSoundVol(float value)
    {
        soundVol = value;
        PlayerPrefs.SetFloat("soundVol", value);
    }

    public static void SetLoadType(DungeonLoadType value)
    {
        gLoadType = value;
        PlayerPrefs.SetInt("gLoadType", (int)value);
    }

    public static void SetBool(string name, bool value)
    {
        // True is stored as 1 and false as 0.
        PlayerPrefs.SetInt(name, (!value) ? 0 : 1);
    }

    public static bool GetBool(string name)
    {
        // Only exactly 1 reads as true, and a missing key reads 0 and gives false.
        return (PlayerPrefs.GetInt(name) != 1) ? false : true;
    }

    public static bool GetBool(string name, bool defaultValue)
    {
        // Falls back to defaultValue only when the key is absent, whereas the one-argument form
        // would return false.
        return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue;
    }

    public static void ShowAdMobBanner()
    {
    }

    public static void HideAdMobBanner()
    {
    }
}
