/*
 * Decides at startup whether menus use gamepad cursor navigation, then keeps it running. Start
 * loads saved options and player prefs. It sets bConsoleControls on desktop and editor builds when
 * UIGamepadManager reports cursor navigation, or on Android for certain device models. StartCursor
 * passes the flag to the gamepad manager, and Update calls CheckCursorNavigation every frame while
 * the flag is set.
 */
using UnityEngine;

[System.Serializable]
public class MenuControls : MonoBehaviour
{
	public bool bConsoleControls = false;

	void Start()
	{
		optionsStartupScript.LoadOptions();
		PlayerPrefsScript.LoadPlayerPrefs();

		
		RuntimePlatform curPlatform = Application.platform;
		if (curPlatform == RuntimePlatform.OSXPlayer || curPlatform == RuntimePlatform.OSXWebPlayer
				|| curPlatform == RuntimePlatform.WindowsPlayer || curPlatform == RuntimePlatform.WindowsWebPlayer
				|| curPlatform == RuntimePlatform.OSXEditor || curPlatform == RuntimePlatform.WindowsEditor) {
			
			Debug.Log("Looking for Joysticks...");
				// On desktop and editor, the result of CheckCursorNavigation alone sets the flag;
				// StartCursor calls it again.
				if(UIGamepadManager.Exists() && UIGamepadManager.instance.CheckCursorNavigation()) {
					bConsoleControls = true;
					Debug.Log("Found Joystick!");
				}
		}
		else if(curPlatform == RuntimePlatform.Android) {
			if(SystemInfo.deviceModel.Contains("SHIELD") || SystemInfo.deviceModel.Contains("OUYA")
					|| (SystemInfo.deviceModel.Contains("Sony Ericsson")
					 && (SystemInfo.deviceModel.Contains("R800") || SystemInfo.deviceModel.Contains("Z1i"))))
				bConsoleControls = true;
		}
		
		StartCursor();
	}
	
	public void StartCursor() {
		if(UIGamepadManager.Exists())
			UIGamepadManager.instance.SetUseGamepad(bConsoleControls);
			
		if(UIGamepadManager.Exists() && bConsoleControls)
			UIGamepadManager.instance.CheckCursorNavigation();
	}
	
	void Update() {
		if(UIGamepadManager.Exists() && bConsoleControls)
			UIGamepadManager.instance.CheckCursorNavigation();
	}
}
