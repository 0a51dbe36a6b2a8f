/*
 * Drives the main-menu scene. Awake finds the menu panel manager and the notification panel's
 * parts, and records this scene's index in PlayerPrefs. Update opens the pause panel on the first
 * Fire1 press. DisplayWarning fills the notification panel with a low-resources message, and
 * CloseWarning dismisses it; while the warning is shown, Update won't open the menu. On the
 * checked device model, when OGU is 0, Update also turns certain joystick buttons into a purchase
 * request.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuDriver : MonoBehaviour {
	[System.NonSerialized]
	public static bool bLoadingFromInGame = false;
	
	public GameObject continueButton;
	
	private UIPanel gNotification;
	private Transform gNotificationTransform;	// Store the transform only to get the notification background button
	private Transform gNotificationBgTransform;
	private UIButton gNotificationBg;
	private Transform gNotificationTextTransform;
	private SpriteText gNotificationText;
	private UIBtnChangePanel gNotificationNextBtn;	// This is so we can recognize when the user wants to go forward when the panel is displayed.
	
	private UIPanelManager gMainMenuPanelManager;	// So we can alert the Main Menu to check for platform notifications.
	private bool bWarningOnScreen;	// Keep track of whether we display a warning.
	private bool bMenuDisplayed;	// Tells whether we should display the main menu, stops it from popping up over and over if they press cancel.
	
	private AudioSource bgMusicSource;
	
	private UIPanelManager mainMenu;
	private OUYAChecker ouyaChecker;
	
	[System.NonSerialized]
	public static string iosAppId = "YOUR_IOS_APP_ID";
	[System.NonSerialized]
	public static string iosZoneId_Intro = "YOUR_IOS_INTRO_ZONE_ID";
	[System.NonSerialized]
	public static string iosZoneId_Limbo = "YOUR_IOS_LIMBO_ZONE_ID";
	[System.NonSerialized]
	public static string iosZoneId_Combat = "YOUR_IOS_COMBAT_ZONE_ID";
	[System.NonSerialized]
	public static string androidAppId = "YOUR_ANDROID_APP_ID";
	[System.NonSerialized]
	public static string androidZoneId_Intro = "YOUR_ANDROID_INTRO_ZONE_ID";
	[System.NonSerialized]
	public static string androidZoneId_Limbo = "YOUR_ANDROID_LIMBO_ZONE_ID";
	[System.NonSerialized]
	public static string androidZoneId_Combat = "YOUR_ANDROID_COMBAT_ZONE_ID";
	
	void Awake() {
		GameObject ezGUI = GameObject.Find("EZ GUI");
		if(ezGUI) {
			Transform mainMenuTransform = ezGUI.transform.Find("MainMenu");
			mainMenu = mainMenuTransform.GetComponent<UIPanelManager>();
		}
		
		// This path needs the GUI root and its Notification Panel child to exist;
		// gMainMenuPanelManager ends up on the same MainMenu child as mainMenu.
		Transform ezTransform = GameObject.Find("EZ GUI").transform;
		gNotificationTransform = ezTransform.Find("Notification Panel");
		gNotification = gNotificationTransform.GetComponent<UIPanel>();
		
		ezTransform = ezTransform.Find("MainMenu");
		gMainMenuPanelManager = ezTransform.GetComponent<UIPanelManager>();
		
		if(bLoadingFromInGame)
			bMenuDisplayed = true;
		
		
		if(gNotification) {
			Transform gNotificationBackTransform = gNotification.transform.Find("Back Button");
			if(gNotificationBackTransform)
			gNotificationNextBtn = (gNotificationBackTransform.GetComponent<UIBtnChangePanel>());
			
			gNotificationBgTransform = gNotification.transform.Find("Background");
			
			if(gNotificationBgTransform)
			gNotificationBg = (gNotificationBgTransform.GetComponent<UIButton>());
			
			gNotificationTextTransform = gNotification.transform.Find("Text");
			
			if(gNotificationTextTransform)
			gNotificationText = (gNotificationTextTransform.GetComponent<SpriteText>());
		}
		
		// Saves this scene's build index so LoadNextLevelScript can come back here through the
		// mainMenuLevelNum key.
		PlayerPrefs.SetInt("mainMenuLevelNum", Application.loadedLevel);
	}
	
	void Start () {
		// Set only on the checked device model; Update calls PurchaseProduct only under that same
		// model check.
		if(SystemInfo.deviceModel.Contains("OUYA"))
		ouyaChecker = (GameObject.Find("OUYAChecker").GetComponent<OUYAChecker>());
	}
	
	public void DisplayWarning() {
		// On any platform but Android this stays null, which string concatenation turns into an
		// empty string in the message.
		string curPlatform = null;
		if (Application.platform == RuntimePlatform.Android)
			curPlatform = "Android";
		
		Debug.Log("Bringing in warning.");
		
		bWarningOnScreen = true;
		gNotification.BringIn();
		// The text is capped 30 units narrower than the 600-wide background so it fits inside.
		gNotificationBg.SetSize(600, 400);
		gNotificationText.maxWidth = 570;
		gNotificationText.Text = "Warning. You are running on an " + curPlatform + ". This device has limited resources.  It shouldn't crash, but in the event that you are experiencing consistent crashes, please" + 
			Color.green + " close all other apps that are open, and reboot the device.";
	}
	
	public void CloseWarning() {
		Debug.Log("Dismissing Warning.");
		gNotification.Dismiss();
		bWarningOnScreen = false;
	}

	void Update () {	
		// Only the first Fire1 press opens the pause panel, since bMenuDisplayed then stays true;
		// no press counts while the warning is on screen.
		if(!bMenuDisplayed && !bWarningOnScreen) {
			if(Input.GetButtonDown("Fire1")) {
				bMenuDisplayed = true;
			
				Debug.LogWarning("Bringing in menu!");
				gMainMenuPanelManager.BringIn("Pause Panel");
				
				// ResetHover(true) runs as a coroutine on this component, only when a
				// UIGamepadManager exists.
				if(UIGamepadManager.Exists())
				 	StartCoroutine( UIGamepadManager.instance.ResetHover(true) );
			}
		}
		
		// Check to hit Menu/Escape if on OUYA
		if(SystemInfo.deviceModel.Contains("OUYA") && PlayerPrefs.GetInt("OGU") == 0) {
			// Only the first joystick's name is read. JoystickButton3 requests the purchase when
			// that name matches; JoystickButton2 does so in every other case.
			string joystickName = Input.GetJoystickNames()[0];
			
			if(joystickName.Contains("Sony") && Input.GetKeyDown (KeyCode.JoystickButton3)) {
         		ouyaChecker.PurchaseProduct("DC_FullGame");
         	}
         	else if(Input.GetKeyDown(KeyCode.JoystickButton2)) {
         	    ouyaChecker.PurchaseProduct("DC_FullGame");
         	}
		}
		
	}
	
}
