/*
 * Reads the game's option values back from PlayerPrefs into the static fields of
 * PlayerPrefsScript; LoadOptions is static, so it can be called without an instance of this
 * component.
 */
using UnityEngine;

/// <summary>
/// Applies the options saved by the options menu to PlayerPrefsScript at start. An option never
/// saved keeps its current value.
/// </summary>
[System.Serializable]
public class optionsStartupScript : MonoBehaviour
{
	public static void LoadOptions()
	{
		// Flags go through GetBool with the current value as the fallback; the ints and floats
		// below test HasKey first because PlayerPrefs.GetInt and GetFloat give 0 for a missing
		// key.
		PlayerPrefsScript.PCControls = PlayerPrefsScript.GetBool("PCControls", PlayerPrefsScript.PCControls);
		PlayerPrefsScript.transparentWalls = PlayerPrefsScript.GetBool("transparentWalls", PlayerPrefsScript.transparentWalls);
		PlayerPrefsScript.bFogOfWar = PlayerPrefsScript.GetBool("bFogOfWar", PlayerPrefsScript.bFogOfWar);
		PlayerPrefsScript.bBlobShadows = PlayerPrefsScript.GetBool("bBlobShadows", PlayerPrefsScript.bBlobShadows);
		PlayerPrefsScript.bSconces = PlayerPrefsScript.GetBool("bSconces", PlayerPrefsScript.bSconces);
		if (PlayerPrefs.HasKey("iDifficulty"))
			PlayerPrefsScript.difficulty = PlayerPrefs.GetInt("iDifficulty");
		if (PlayerPrefs.HasKey("cameraStyle"))
			PlayerPrefsScript.gCameraStyle = PlayerPrefs.GetInt("cameraStyle");
		if (PlayerPrefs.HasKey("musicVol"))
			PlayerPrefsScript.musicVol = PlayerPrefs.GetFloat("musicVol");
		if (PlayerPrefs.HasKey("soundVol"))
			PlayerPrefsScript.soundVol = PlayerPrefs.GetFloat("soundVol");
	}
}
