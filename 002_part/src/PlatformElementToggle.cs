/*
 * Hides this object and its children on any platform whose visible flag is cleared. Awake sorts
 * the platform once, counting everything that isn't iOS, Android or macOS as PC. OnEnable applies
 * the flags each time the object is enabled.
 */
using UnityEngine;

[System.Serializable]
public class PlatformElementToggle : MonoBehaviour {
	public bool visibleIOS = true;
	public bool visibleAndroid = true;
	public bool visiblePC = true;
	public bool visibleMac = true;
	
	private bool platformIOS = false;
	private bool platformAndroid = false;
	private bool platformPC = false;
	private bool platformMac = false;
	
	void Awake() {
		RuntimePlatform curPlatform = Application.platform;
		if (curPlatform == RuntimePlatform.IPhonePlayer)
			platformIOS = true;
		else if (curPlatform == RuntimePlatform.Android)
			platformAndroid = true;
		else if (curPlatform == RuntimePlatform.OSXPlayer || curPlatform == RuntimePlatform.OSXEditor)
			platformMac = true;
		else
			platformPC = true;
	}
	
	void OnEnable() {
		Debug.Log("Checking to disable 'buy gold' button");
		if( (platformPC && !visiblePC)
				|| (platformMac && !visibleMac)
				|| (platformAndroid && !visibleAndroid)
				|| (platformIOS && !visibleIOS) )
			gameObject.SetActiveRecursively(false);
		else if(SystemInfo.deviceModel.Contains("OUYA") && gameObject.name == "Button Gold" && Application.loadedLevel > 0) {
			// Reached only when the flags allow the object: on the checked device model, an object
			// named Button Gold is hidden in any scene past index 0.
			Debug.Log("Disabling buy gold button");
			gameObject.SetActiveRecursively(false);
		}
	}
}
