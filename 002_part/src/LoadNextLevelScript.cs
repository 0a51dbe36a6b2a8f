/*
 * Loads the scene after the saved level, or goes back to the main-menu scene when quitting, after
 * showing a loading panel and freeing memory. Start runs as a coroutine. It reads the saved level
 * from PlayerPrefs, lets DungeonInput.WhichLevelToLoad adjust it, and stores that plus one in
 * nextLevel. It then yields twice so the panel can draw and unused assets can unload before
 * garbage collection and the load. LoadNextLevel repeats the level lookup, so it also works when
 * called on its own.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadNextLevelScript : MonoBehaviour {
	public PlayerPrefsScript playerPrefsScript;
	
	[System.NonSerialized]
	public static int nextLevel;
	public Transform mainMenuTransform;
	public UIPanelManager mainMenu;
	
	IEnumerator Start() {
		GameObject dungeonInputGO = GameObject.Find("UIInputHandler");
		DungeonInput dungeonInput = dungeonInputGO.GetComponent<DungeonInput>();
		
		GameObject tempGO = GameObject.Find("PlayerPrefs");
		playerPrefsScript = tempGO.GetComponent<PlayerPrefsScript>();
		int aSaveLevel = PlayerPrefs.GetInt("SaveLevel");
		aSaveLevel = dungeonInput.WhichLevelToLoad(aSaveLevel);
		
		nextLevel = aSaveLevel + 1;
		
		GameObject ezGUI = GameObject.Find("EZ GUI");
		mainMenuTransform = ezGUI.transform.Find("MainMenu");
		mainMenu = mainMenuTransform.GetComponent<UIPanelManager>();
		
		// If we're quitting to the main menu, make sure to display the loading screen.
		if(PlayerPrefsScript.bQuitToMain && ezGUI)
		mainMenu.BringInImmediate("Loading Panel");
		
		yield return null; // Makes the mainmenu appear.
		Resources.UnloadUnusedAssets();
		
		yield return null; // Allows textures to fully unload
		System.GC.Collect();
		
		// The main-menu scene index comes from the mainMenuLevelNum key, which MainMenuDriver
		// writes in its Awake.
		if(PlayerPrefsScript.bQuitToMain) {
			Debug.Log("Quitting to Main, Loading level: " + PlayerPrefs.GetInt("mainMenuLevelNum"));
			Application.LoadLevel(PlayerPrefs.GetInt("mainMenuLevelNum"));
		}
		else
		{
			LoadNextLevel();
		}
	}
	
	public void LoadNextLevel() {
		GameObject dungeonInputGO = GameObject.Find("UIInputHandler");
		DungeonInput dungeonInput = dungeonInputGO.GetComponent<DungeonInput>();
		int aSaveLevel = PlayerPrefs.GetInt("SaveLevel");
		aSaveLevel = dungeonInput.WhichLevelToLoad(aSaveLevel);
		
		nextLevel = aSaveLevel + 1;
		
		GameObject ezGUI = GameObject.Find("EZ GUI");
		UIPanelManager mainMenu = null;
		if(ezGUI)
		{
			Transform mainMenuTransform = ezGUI.transform.Find("MainMenu");
			mainMenu = mainMenuTransform.GetComponent<UIPanelManager>();
			mainMenu.BringIn("Loading Panel");
		}
		
		// On Android, except on the checked device model, one more scene is skipped: an adjusted
		// level of 3 gives 4, then 5.
		if(Application.platform == RuntimePlatform.Android && !SystemInfo.deviceModel.Contains("OUYA"))
			nextLevel++;	// Skip the intro for Android.
		
		if(SystemInfo.deviceModel.Contains("OUYA")) {
			// When OGU is 0 and the scene index is 7 or higher, no level loads and this panel is
			// shown instead.
			if(PlayerPrefs.GetInt("OGU") == 0 && nextLevel >= 7) {
				mainMenu.BringInImmediate("Thanks For Trying Panel");
				return;
			}
		}
		
		// Now actually load the level
		Debug.Log("Loading level: " + nextLevel);
		Application.LoadLevel(nextLevel);
	}
	
	public void QuitToMain() {
			Debug.Log("Quitting to Main, Loading level: " + PlayerPrefs.GetInt("mainMenuLevelNum"));
			Application.LoadLevel(PlayerPrefs.GetInt("mainMenuLevelNum"));
	}
	
	void OnGUI() {
	}
}
