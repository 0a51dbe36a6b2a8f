/*
 * Drives gamepad navigation of the UI. Update polls the stick and buttons only while gamepad mode
 * is on and a control is focused. It turns stick deflection into repeated direction steps and
 * moves focus to the neighbour each control's UIGamepadCompass names. Focus is shown by sending
 * synthetic MOVE, MOVE_OFF, TAP, PRESS and RELEASE events through one shared POINTER_INFO, and by
 * parenting a cursor transform onto the focused control. activeControl and activeCompass hold the
 * current focus, and ClearHover, ResetHover and HoverFocusTo change them. Scroll lists remember
 * their last focused item, keyed by instance ID, so focus returns there. Awake creates the hotkey
 * list, pointer and dictionary, so it must run before the other methods are used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Start reads a UIManager from the same GameObject, and the delayed tap toggles that manager's
/// blockInput.
/// </summary>
public class UIGamepadManager : MonoBehaviour
{ 
	#region nested classes
	
	/// <summary>
	/// Chosen from the first joystick name in CheckCursorNavigation; it decides which axes and
	/// buttons PollGamepadStick and Update read.
	/// </summary>
	public enum ControllerTypes
	{
		XBOX,
		Sony,
		OUYA,
		NVIDIA
	}

	/// <summary>
	/// Passed to UIGamepadCompass.GetNext; MoveVertical and MoveHorizontal only ever produce the
	/// first four values.
	/// </summary>
	public enum GAMEPAD_DIRECTION
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		NONE,
	}
	
	/// <summary>
	/// Per-GameObject record kept in infoDict; for a scroll list it holds the item focused last, so
	/// HoverFocusTo can go back to it.
	/// </summary>
	public class UIGamepadInfo {
		public UIListItem lastHoveredListItem = null;
		public UIGamepadInfo() {}
	}
	
	/// <summary>
	/// The trigger is an input button name given to Input.GetButtonDown; when that button goes
	/// down, Update sends HandleTap to the paired control.
	/// </summary>
	public class HotkeyInfo 
	{
	    public string trigger;
	    public AutoSpriteControlBase control;
	    public HotkeyInfo(String theTrigger, AutoSpriteControlBase theControl)
	    {
	        trigger = theTrigger;
	        control = theControl;
	    }
	}

	#endregion
		
	// This field determines the time it takes to iterate between controls.
	// The lower the number the shorter the time.
	public float scrollTimeThreshold = 0.15f;
	
	// This field determines the time it takes to invoke the current selected
	// control under the cursor.
	public float invokeDelayOnTap = 0.15f;
	
	// This field determines how the cursor will be orientated on these objects.
	public bool mirrorCompasses = true;
	
	// This field controls how quickly the cursor moves when navigating
	// between selected UI controls.
	public float listEaseTime = 0.25f;
	
	// While navigating the UI, this field controls the type of easing function
	// that will be used between state changes.
	public EZAnimation.EASING_TYPE listEaseType;

	/// <summary>
	/// Awake saves this cursor's starting position and parent as its home, and RemoveHoverFrom
	/// restores them.
	/// </summary>
	public Transform gamepadCursor = null;
	private Transform cursorParent = null;
	private Vector3 cursorDefaultPos = Vector3.zero;
	
	/// <summary>
	/// Null until Awake runs; entries are only appended, and each one is checked every polled
	/// frame.
	/// </summary>
	private List<HotkeyInfo> hotkeys = null;
			
	/// <summary>
	/// While false, HoverFocusTo only records firstHoverObject and Update does no polling.
	/// </summary>
	private bool useGamepad = false;

	private UIManager uiManager = null;
	/// <summary>
	/// The control currently hovered; ClearHover removes it only when its compass is not
	/// persistant.
	/// </summary>
	private AutoSpriteControlBase activeControl = null;
	/// <summary>
	/// Compass on the active control's GameObject; it is null when that control has no compass.
	/// </summary>
	private UIGamepadCompass activeCompass = null;
	/// <summary>
	/// Keyed by GetInstanceID, so each scene object gets its own entry; entries are created on
	/// demand and are never removed here.
	/// </summary>
	private Dictionary<int, UIGamepadInfo> infoDict = null;
	
	/// <summary>
	/// True while a delayed tap is waiting, so Update ignores all input until that tap has been
	/// sent.
	/// </summary>
	private bool skipInputPolling = false;
	
	/// <summary>
	/// Reused for every synthetic event; each send first calls Reset(0), so data from an earlier
	/// event is not carried over.
	/// </summary>
	private POINTER_INFO ptr;
	
	// The initial gameobject hovered will be stored here to allow
	// immediate hover transition if no other object with the startHover
	// == true is in the scene.
	private GameObject firstHoverObject = null;
	
	// Stick movement fields
	private AndroidJavaObject currentConfig = null;
	public ControllerTypes controllerType = ControllerTypes.XBOX;
	/// <summary>
	/// Stick values between -0.65 and 0.65 count as 0: a reading of 0.5 is ignored, while 0.7 moves
	/// focus.
	/// </summary>
	private float deadzone = 0.65f;
	
	/// <summary>
	/// Set in Start: 1 for OS X, 2 for the matched Android device, and 0 for Windows and any other
	/// platform. Only 0 and 1 pick button mappings.
	/// </summary>
	int iPlatform = 0; 

	/// <summary>
	/// Current repeat interval while the vertical stick is held; it starts at scrollTimeThreshold
	/// and shrinks with each repeat.
	/// </summary>
	private float scrollTimeThresholdVertical = 0.0f;
	private static UIGamepadManager s_Instance = null;
	/// <summary>
	/// Lazy lookup that caches the first instance FindObjectOfType returns. It stays null, and
	/// returns null, when none exists; only the editor logs that case.
	/// </summary>
	public static UIGamepadManager instance {
		get {
			if (s_Instance == null) {
				UIGamepadManager uIGamepadManager = UnityEngine.Object.FindObjectOfType(typeof(UIGamepadManager)) as UIGamepadManager;
				s_Instance = uIGamepadManager;
				if (uIGamepadManager == null && UnityEngine.Application.isEditor) {
					Debug.LogError("Could not locate a UIGampadManager object. You should have exactly one UIGampadManager in the scene.");
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Same lookup as instance but without logging, so callers can test for presence.
	/// </summary>
	public static bool Exists() {
		if (s_Instance == null) {
			UIGamepadManager.s_Instance = (UnityEngine.Object.FindObjectOfType(typeof(UIGamepadManager)) as UIGamepadManager);
		}
		return s_Instance != null;
	}

	/// <summary>
	/// Vertical value after the deadzone from the previous poll; 0 means the stick was at rest, so
	/// the next deflection moves at once.
	/// </summary>
	private float prevStickVertical = 0.0f;
	/// <summary>
	/// +1 or -1: the direction sent to MoveVertical for the current hold.
	/// </summary>
	private int stickVerticalDir = 1;
	/// <summary>
	/// Seconds held in the same direction since the last repeat step.
	/// </summary>
	private float stickVerticalCounter = 0.0f;
	
	private float scrollTimeThresholdHorizontal = 0.0f;
	private float prevStickHorizontal = 0.0f;
	private int stickHorizontalDir = 1;
	private float stickHorizontalCounter = 0.0f;
	
	void Awake()
	{
		hotkeys = new List<HotkeyInfo>();
		ptr = new POINTER_INFO();
		
		if (gamepadCursor) 
		{
			// Home position and parent of the cursor, restored whenever hover is removed.
			cursorDefaultPos = gamepadCursor.position;
			cursorParent = gamepadCursor.parent;
		}
		
		// Both repeat intervals start at the configured value; PollGamepadStick resets them to it
		// whenever a hold ends or reverses.
		scrollTimeThresholdVertical = scrollTimeThreshold;
		scrollTimeThresholdHorizontal = scrollTimeThreshold;
		
		infoDict = new Dictionary<int, UIGamepadInfo>();
	}
	
	void Start() 
	{		
		// ClearHover here only has an effect if something set activeControl before Start.
		uiManager = gameObject.GetComponent<UIManager>();		
		ClearHover();
		
		// iPlatform picks the select-button and shoulder-button mappings used in Update and
		// PollGamepadStick.
		if(Application.platform == RuntimePlatform.OSXPlayer || (Application.platform == RuntimePlatform.OSXEditor) || 
		   Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			iPlatform = 1;
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer || 
		        Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer)	
		{
			iPlatform = 0;		
		}
		else if(Application.platform == RuntimePlatform.Android &&  SystemInfo.deviceModel.Contains("OUYA"))    
		{
			iPlatform = 2;
		}
		
		Debug.Log("Gamepad Manager, iPlatform: " + iPlatform);
	}
	
	/// <summary>
	/// Fetches the Android Configuration from the current activity on the first call and reuses the
	/// cached object afterwards.
	/// </summary>
	private AndroidJavaObject GetCurrentConfig()
	{
		if(currentConfig == null)
		{
			using (AndroidJavaClass jcp = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            AndroidJavaObject jo = jcp.GetStatic<AndroidJavaObject>("currentActivity");
			    currentConfig = jo.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
			}	
		}
        
        return currentConfig;
	}
	
	/// <summary>
	/// Returns true only when this call switched gamepad mode on or off; it is meant to be polled.
	/// </summary>
	public bool CheckCursorNavigation() 
	{
		bool flag = false;
		int navigationId = 1;
			
		// Type comes from the first joystick's name; a name that matches none of the three
		// substrings gets the same type as the third.
		if(Input.GetJoystickNames().Length > 0) {
			string joyname = Input.GetJoystickNames()[0];
			
			if(joyname.Contains("Sony")) {
				controllerType = ControllerTypes.Sony;
			} else if(joyname.Contains("OUYA")) {
				controllerType = ControllerTypes.OUYA;
			} else if(joyname.Contains("NVIDIA")) {
				controllerType = ControllerTypes.NVIDIA;
			} else {
				controllerType = ControllerTypes.NVIDIA;
			}
		}
		
		// For the device models matched here, navigationId is read from Android's navigationHidden
		// field, where 1 means navigation is not hidden; all other devices use 1.
		if((SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800")) || SystemInfo.deviceModel.Contains("Z1i"))
		{
			navigationId = GetCurrentConfig().Get<int>("navigationHidden");
		}    	
		else
		{
			navigationId = 1;
		}
		
		// With no joystick the mode is left as it is, so unplugging does not turn gamepad mode
		// off.
		if(Input.GetJoystickNames().Length == 0) {
			return false;
		}
		
		if(navigationId == 1 && useGamepad == false)
		{
			Debug.Log("Turning Gamepad On");			
			SetUseGamepad(true);
			flag = true;
		}
		else if(navigationId != 1 && useGamepad == true)
		{	
			Debug.Log("Turning Gamepad Off");			
			SetUseGamepad(false);
			flag = true;
		}
		
		return flag;
	}
	
    /// <summary>
    /// Enabling runs ResetHover(true). That coroutine has no yield in that case, so focus is found
    /// before this method returns.
    /// </summary>
    public void SetUseGamepad(bool use)
	{	
		useGamepad = use;
		if(useGamepad) 
		{
			StartCoroutine(ResetHover(true));
		}
		else 
		{
			ClearHover();
		}
	}

	/// <summary>
	/// Duplicate triggers are allowed, and each registration fires on its own.
	/// </summary>
	public void RegisterHotkey(String theTrigger, AutoSpriteControlBase theControl)
	{
		hotkeys.Add(new HotkeyInfo(theTrigger, theControl));
	}
	
	public bool GetIfUsingGamepad() 
	{
		return useGamepad;
	}
	
	/// <summary>
	/// Never returns null; it adds an empty record the first time an object is seen.
	/// </summary>
	public UIGamepadInfo GetUIGamepadInfo(GameObject theGO) {
		UIGamepadInfo theInfo = null;
		if(!infoDict.ContainsKey(theGO.GetInstanceID())) {
			infoDict.Add(theGO.GetInstanceID(), new UIGamepadInfo());
		}
		theInfo = infoDict[theGO.GetInstanceID()];

		return theInfo;
	}

	public void ClearHover() 
	{
		ClearHover(null);
	}
	
	/// <summary>
	/// A null compass clears any focus, while a given compass clears it only if that compass is
	/// active. Nothing is cleared when activeCompass is null or persistant, and activeControl is
	/// left set in those cases.
	/// </summary>
	public void ClearHover(UIGamepadCompass compass) 
	{
		if(activeControl != null) {
			if(compass == null || compass == activeCompass) 
			{
				if(activeCompass && activeCompass.persistant == false) {
					RemoveHoverFrom(activeControl);
					activeControl = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Sends MOVE_OFF so the control leaves its hover state, then puts the cursor back at its saved
	/// home.
	/// </summary>
	private void RemoveHoverFrom(AutoSpriteControlBase unfocusedControl) 
	{
		if(unfocusedControl == null) {
			return;
		}
		
		ptr.Reset(0);
		ptr.evt = POINTER_INFO.INPUT_EVENT.MOVE_OFF;
		unfocusedControl.OnInput(ptr); 
		
		if(gamepadCursor) 
		{
			gamepadCursor.parent = cursorParent;
			gamepadCursor.position = cursorDefaultPos;
		}				
	}
	
	/// <summary>
	/// Waits one fixed update before clearing focus and searching again.
	/// </summary>
	public void ResetHover() 
	{
		StartCoroutine(ResetHover(false));
	}
	
	/// <summary>
	/// Clears all three focus references, so FindAndHoverToAnActiveControl always falls through to
	/// its compass search.
	/// </summary>
	public IEnumerator ResetHover(bool immediately) 
	{
		if(immediately == false) 
		{
			yield return new WaitForFixedUpdate();
		}
		activeCompass = null;
		activeControl = null;
		firstHoverObject = null;
		FindAndHoverToAnActiveControl();
	}
	
	/// <summary>
	/// Acts only when the current focus is a list item. It forgets the list's remembered item and
	/// refocuses the list, which then lands on item 0.
	/// </summary>
	public IEnumerator ResetScrollHover(UIScrollList scrollList) 
	{
		UIListItem activeListItem = (activeCompass != null) ? activeCompass.transform.GetComponent<UIListItem>() : null;
		
		if(activeListItem) {					
			yield return new WaitForFixedUpdate();
			UIGamepadInfo scrollInfo = GetUIGamepadInfo(scrollList.gameObject);
			scrollInfo.lastHoveredListItem = null;
			activeCompass = null;
			activeControl = null;			
			HoverFocusTo(scrollList.gameObject, 0.0f);			
		}
	}
	
	/// <summary>
	/// firstHoverObject is recorded even when gamepad mode is off, so a later search can fall back
	/// to it.
	/// </summary>
	public void HoverFocusTo(GameObject focusObject, float focusDelay = 0.0f, bool initial = false)
	{
		if(firstHoverObject == null) 
		{
			firstHoverObject = focusObject;
		}
		
		if(!useGamepad)
			return;
		
		if(focusObject == null) 
		{
			Debug.LogWarning("UIGamepadManager: tried to HoverFocusTo to null object");	
			return;
		}
		if(!focusObject.active) 
		{
			Debug.LogWarning("UIGamepadManager: tried to HoverFocusTo to INACTIVE object");	
			return;
		}
		
		AutoSpriteControlBase unfocusedControl = activeControl;
		AutoSpriteControlBase focusedControl = focusObject.GetComponent<AutoSpriteControlBase>();
		
		// This is a UIScrollList, not an UIButton
		if(focusedControl == null) 
		{			
			UIScrollList scrollList = focusObject.GetComponent<UIScrollList>();
			if(scrollList != null) 
			{
				
				UIGamepadInfo info = GetUIGamepadInfo(focusObject);
				IUIListObject theItem = scrollList.GetItem(0);
				if(theItem == null) 
				{
					return;
				}
				else if(info.lastHoveredListItem != null)
				{
					focusedControl = info.lastHoveredListItem;
					focusedControl.gameObject.active = true;
				}
				else if(theItem is AutoSpriteControlBase) 
				{
					focusedControl = (AutoSpriteControlBase)theItem;
					focusedControl.gameObject.active = true;
				}
				else 
				{
					theItem = theItem.transform.GetComponentInChildren<UIListItem>();
					if(theItem is AutoSpriteControlBase) 
					{
						focusedControl = (AutoSpriteControlBase)theItem;
						focusedControl.gameObject.active = true;
					}
					else 
					{
						// Something weird!!
						Debug.Log("Unsupported List content hit in UIGamepadManager");	
						return;
					}
				}
				
			}
		}
		
		// Something weird!!
		if(focusedControl == null)
		{
			Debug.LogError("UIGamepadManager unsupported UIGamepadManager control hit");	
			return;
		}
		
		// The new control gets MOVE before the old one gets MOVE_OFF. Refocusing the already
		// active control therefore sends MOVE then MOVE_OFF to it, and SetCursorPosition puts the
		// cursor back afterwards.
		ptr.Reset(0); ptr.evt = POINTER_INFO.INPUT_EVENT.MOVE;
		focusedControl.OnInput(ptr);
			
		activeControl = focusedControl;
		activeCompass = activeControl.gameObject.GetComponent<UIGamepadCompass>();
		
		// A list item scrolls its parent compass's list to the item's container and is remembered
		// as that list's last item.
		if(activeControl is IUIListObject) {
			IUIListObject activeListItem = activeControl.transform.parent.GetComponent<UIListItemContainer>();
			Debug.LogWarning("activeCompass = " + activeCompass);
			UIScrollList scrollList = activeCompass.parentCompass.scrollList;
			if(scrollList == null) 
			{
				Debug.LogError("scrollList null");
			}
			else 
			{
				scrollList.ScrollToItem(activeListItem, listEaseTime, listEaseType);
				
				UIGamepadInfo newInfo = GetUIGamepadInfo(scrollList.gameObject);
				newInfo.lastHoveredListItem = (UIListItem)activeControl;
			}
		}
		
		if(unfocusedControl != null) {
			RemoveHoverFrom(unfocusedControl);
		}
		
		StartCoroutine(SetCursorPosition(focusDelay, initial));
	}

	/// <summary>
	/// A positive delay waits that long, and zero with initial waits one fixed update. Otherwise
	/// the body runs inside the StartCoroutine call.
	/// </summary>
	private IEnumerator SetCursorPosition(float delay, bool initial)
	{
		if(delay > 0) 
		{			
			yield return new WaitForSeconds(delay);
		}
		else if(initial == true)
		{
			yield return new WaitForFixedUpdate();
		}
			
		if(useGamepad) 
		{
			Transform attachTransform = activeCompass.transform;
			AutoSpriteControlBase thisBase = attachTransform.GetComponent<AutoSpriteControlBase>();
			
			// For a slider, the cursor attaches to the knob so it follows the knob's position.
			if(thisBase is UISlider) 
			{
				UIScrollKnob knob = ((UISlider)thisBase).GetKnob();
				if(knob) 
				{
					attachTransform = knob.transform;
				}
			}
			
			Vector3 activePos = attachTransform.position;
			
			// Example: TotalWidth 100 and lossyScale.x 0.5 give 100*0.5/2+14 = 39 units to the
			// right of the control.
			if(activeCompass.ignoreTextWidth == false && thisBase && thisBase.spriteText) {				
				// Move off of text
				activePos.x = activePos.x + (thisBase.spriteText.TotalWidth * attachTransform.lossyScale.x / 2.0f + 14.0f);
			}
			
			if(!gamepadCursor) {
				Debug.Log("Cursor Destroyed!");
			}

			activePos.z = activePos.z - 10.0f;
			gamepadCursor.position = activePos;
			// Parenting makes the cursor follow the control when it moves, for example while a
			// list scrolls.
			gamepadCursor.parent = attachTransform;
			gamepadCursor.gameObject.SetActive(true);
		}
	}

	private void SendTAP(IUIObject uiobject) 
	{
		ptr.Reset(0); ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		uiobject.OnInput(ptr);
	}
	
	/// <summary>
	/// Plays the click sound, shows the ACTIVE state and blocks input for invokeDelay. It then taps
	/// with the sound removed, so it does not play a second time.
	/// </summary>
	private IEnumerator SendTAP_WithFakedDelay(float invokeDelay, UIButton button) 
	{
		// Play button sound
		if(button.soundOnClick != null) {
			// PlayerPrefs.GetFloat returns 0 when "soundVol" has never been saved, which makes the
			// click silent.
			button.soundOnClick.volume = PlayerPrefs.GetFloat("soundVol");
			button.soundOnClick.PlayOneShot(button.soundOnClick.clip);
		}
		
		skipInputPolling = true;
		uiManager.blockInput = true;
		
		// "PRESS" here would play sfx twice...
		button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		
		yield return new WaitForSeconds(invokeDelay);
		
		AudioSource clickSound_saved = button.soundOnClick;
		button.soundOnClick = null;
		SendTAP(button);	
		button.soundOnClick = clickSound_saved;
		
		skipInputPolling = false;
		uiManager.blockInput = false;
	}
	
	/// <summary>
	/// Repeat buttons get PRESS and are released by ReleaseButton when Fire1 goes up. Other buttons
	/// get TAP, and non-buttons get TAP and then MOVE if they are focused.
	/// </summary>
	private void HandleTap(AutoSpriteControlBase control) 
	{
		if(control == null) 
		{
			return;
		}
		
		if(control is UIButton) 
		{
			UIButton button = (UIButton) control;
			if(button.repeat) 
			{
				ptr.Reset(0); ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
				button.OnInput(ptr);
			}
			else 
			{
				SendTAP(control);
			}			
		}
		else 
		{
			// UISliders no longer react to TAP events, as to not initiate slider jumps...
			SendTAP(control);
			
			// Stops sounds from repeating for next/previous buttons
			if(control == activeControl) 
			{
				ptr.Reset(0); ptr.evt = POINTER_INFO.INPUT_EVENT.MOVE;
				control.OnInput(ptr);
			}
		}
	}
	
	/// <summary>
	/// A released button returns to OVER only if it still has focus; otherwise it keeps whatever
	/// state RELEASE left it in.
	/// </summary>
	private void ReleaseButton(UIButton button) 
	{
		ptr.Reset(0); ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		button.OnInput(ptr);
		
		// Return button back to OVER state
		if(button == activeControl)
		{
			button.SetControlState(UIButton.CONTROL_STATE.OVER);
		}
	}
	
	/// <summary>
	/// Returns null when there is no compass or no active control; otherwise it returns the
	/// compass's neighbour in dir, which may also be null.
	/// </summary>
	private GameObject GetNextGameObject(UIGamepadCompass compass, GAMEPAD_DIRECTION dir) 
	{
		if(compass == null) 
		{
			return null;
		}
				
		GameObject nextGO = null;
		if(activeControl != null) 
		{
			if(compass != null) {
				return compass.GetNext(dir);
			}
			else {
				Debug.LogError("Trying to gamepad navigate away from object that doesn't have a UIGamepadCompass");
			}
		}

		return nextGO;
	}
	
	/// <summary>
	/// With no compass it searches for focus and then falls through, so a found control is stepped
	/// past in gdir if its compass has a neighbour there.
	/// </summary>
	private void MoveGamepadPointer(GAMEPAD_DIRECTION gdir) {

		if(activeCompass == null) 
		{
			FindAndHoverToAnActiveControl();
		}
		else if(activeControl is UISlider && GetNextGameObject(activeCompass, gdir) == null)
		{
			UISlider slider = (UISlider)activeControl;
			// A slider with no neighbour in gdir changes by 0.1 per step instead: RIGHT or UP
			// turns 0.5 into 0.6.
			if(gdir == GAMEPAD_DIRECTION.RIGHT || gdir == GAMEPAD_DIRECTION.UP) {
				slider.Value += 0.1f;
			}
			else 
			{
				slider.Value -= 0.1f;
			}					
			return;
		}
		

		HoverFocusTo(GetNextGameObject(activeCompass, gdir), 0.0f, false);
	}

	/// <summary>
	/// Tries, in order, the active control, the active compass, firstHoverObject, a compass with
	/// startHovered, and finally any compass.
	/// </summary>
	private void FindAndHoverToAnActiveControl() 
	{	
		// If we still have an active hovered control, hover to it this time around
		if(activeControl != null) {
			Debug.LogWarning("Active control = " + activeControl.gameObject.name);
			HoverFocusTo(activeControl.gameObject, 0.0f, false);
		}
		else if(activeCompass != null) {
			Debug.LogWarning("Active compass = " + activeCompass.gameObject.name); 
			HoverFocusTo(activeCompass.gameObject, 0.0f, false);
		}
		else if(firstHoverObject != null) 
		{
			// Else if we still store the initial gameobject that had hover == true still in memory, use it
			HoverFocusTo(firstHoverObject, 0.0f, false);
		}
		else 
		{
			// Could not find last controlled control, so let's
			// try to find a new one
			UIGamepadCompass[] compasses = (UIGamepadCompass[]) UnityEngine.Object.FindObjectsOfType(typeof(UIGamepadCompass));
			foreach(UIGamepadCompass compass in compasses) 
			{
				if(compass.startHovered)
				{
					Debug.LogWarning("compass = " + compass.gameObject.name);
					HoverFocusTo(compass.gameObject, 0.0f, false);
					return;
				}
			}
			
			// No compass objects had startHovered == true,
			// perform a brute force search.
			activeCompass = UnityEngine.Object.FindObjectOfType(typeof(UIGamepadCompass)) as UIGamepadCompass;
			if(activeCompass) {
				HoverFocusTo(activeCompass.gameObject, 0.0f, false);
				Debug.LogWarning("Active compass = " + activeCompass.gameObject.name);
			}			
		}
	}

	// Test for back button holders
	public void FindAndNavigateBack() 
	{
		if(!activeControl)
			return;
		
		Transform activeTransform = activeControl.transform.parent; // assuming button is of a compass or scrolllist
		
		// Remember active button
		UIPanel thePanel = (activeTransform) ? activeTransform.GetComponent<UIPanel>() : null;		
		bool scrollOrContainer = false;
		if(activeTransform)
		{
			scrollOrContainer = (!thePanel && (activeTransform.name.Equals("CharacterCardMenu") || activeTransform.name.Equals("Help Buttons")));
		}
						
		while(activeTransform && (!thePanel) && (!scrollOrContainer))
		{
			activeTransform = activeTransform.parent;
			thePanel = (activeTransform) ? activeTransform.GetComponent<UIPanel>() : null;
			if(activeTransform)
			{
				scrollOrContainer = (!thePanel && (activeTransform.name.Equals("CharacterCardMenu") || activeTransform.name.Equals("Help Buttons")));
			}
		}
		
		// Returns when the walk reached the root without finding a panel or a named container.
		if(!thePanel && !(activeTransform && scrollOrContainer))
			return;
		
		// now, find back button in same panel
		Component[] compasses = activeTransform.GetComponentsInChildren(typeof(UIGamepadCompass));
		foreach(UIGamepadCompass c in compasses) 
		{
			// find backButton, then press it
			if(c.backButton) 
			{
			    HoverFocusTo(c.gameObject, 0.0f, false);
				// If HoverFocusTo returned early because the mode is off or the object is
				// inactive, activeControl is unchanged and the previous control gets this tap.
				HandleTap(activeControl);
				return;
			}
		}
	}
	
	private void MoveVertical(int dir) 
	{
		// PollGamepadStick sends -1 for a positive stick value, so pushing up on the axis gives
		// UP.
		GAMEPAD_DIRECTION direction = dir > 0 ? GAMEPAD_DIRECTION.DOWN : GAMEPAD_DIRECTION.UP;
		MoveGamepadPointer(direction);
	}
	
	private void MoveHorizontal(int dir) 
	{
		// A positive horizontal value arrives as -1 and becomes RIGHT.
		GAMEPAD_DIRECTION direction = dir > 0 ? GAMEPAD_DIRECTION.LEFT : GAMEPAD_DIRECTION.RIGHT;
		MoveGamepadPointer(direction);	
	}

	/// <summary>
	/// Polling needs a focused control, so with no focus neither the stick nor any button does
	/// anything.
	/// </summary>
	void Update() 
	{	
		if(skipInputPolling)
			return;
			
		if(useGamepad && activeControl)
		{		
			PollGamepadStick();
			
			// HOTKEYS
			for(int i = 0; i < hotkeys.Count; ++i) 
			{
			    if (Input.GetButtonDown(hotkeys[i].trigger))
		    	{
		            HandleTap(hotkeys[i].control);
		    	}
			}	
						
			// Select button for sony controller on OS X
			if (iPlatform == 1 && controllerType == ControllerTypes.Sony && Input.GetKeyDown(KeyCode.JoystickButton14))
			{
				HandleTap(activeControl);
		    }
			// Select button for sony controller on Windows
			else if (iPlatform == 0 && controllerType == ControllerTypes.Sony && Input.GetKeyDown(KeyCode.JoystickButton2))
			{
				HandleTap(activeControl);
		    }
			else if (Input.GetButtonDown("Fire1") && !Input.GetMouseButtonDown(0)) 
			{
				HandleTap(activeControl);				
			}
			else if (Input.GetButtonUp ("Fire1") && !Input.GetMouseButtonUp(0) && activeControl is UIButton) 
			{
				ReleaseButton((UIButton)activeControl);				
			}
		}
    }
	
	/// <summary>
	/// Public entry point for releasing a focused repeat button from outside Update.
	/// </summary>
	public void CanReleaseButton()
	{
		if(activeControl && activeControl is UIButton) 
		{
			ReleaseButton((UIButton)activeControl);
		}
	}

	/// <summary>
	/// Each axis is read, deadzoned and turned into one step when the stick first leaves rest, then
	/// into repeats that speed up while it is held. With a threshold of 0.15, repeats come after
	/// 0.15, 0.14, 0.13 seconds and so on, down to a floor of 0.1.
	/// </summary>
	private void PollGamepadStick()
	{
		// Vertical input polling
		float curGampadStickVertical = Input.GetAxisRaw ("Joy1 Axis 2");
		// Sony controller
		if(controllerType == ControllerTypes.Sony)
		{
			if(iPlatform == 1) // OS X
			{
				// On iPlatform 1, these button presses give a one-frame full value, so each press
				// is one step: -1 moves DOWN and 1 moves UP.
				if(Input.GetKeyDown(KeyCode.JoystickButton6))
				{
					curGampadStickVertical = -1f;
				}
				else if(Input.GetKeyDown(KeyCode.JoystickButton4))
				{
					curGampadStickVertical = 1f;
				}
			}
		}
		else if(controllerType == ControllerTypes.OUYA)
		{
			// The "Vertical" axis is used first, with the negated second axis as a fallback when
			// it reads 0.
			curGampadStickVertical = Input.GetAxisRaw ("Vertical");
			if(curGampadStickVertical == 0) 
			{
				curGampadStickVertical = -Input.GetAxisRaw("Joy1 Axis 2");
			}
		}
		else if(controllerType == ControllerTypes.NVIDIA)
		{
			// The negated sixth axis is used first, with the negated second axis as a fallback.
			curGampadStickVertical = -Input.GetAxisRaw("Joy1 Axis 6");
			if(curGampadStickVertical == 0) 
			{
				curGampadStickVertical = -Input.GetAxisRaw ("Joy1 Axis 2");
			}
		}

        if (curGampadStickVertical < deadzone && curGampadStickVertical > -deadzone)
		{
			curGampadStickVertical = 0;
		}
				
		if (curGampadStickVertical != 0) 
		{
			if (prevStickVertical == 0) 
			{				
				scrollTimeThresholdVertical = scrollTimeThreshold;
				stickVerticalDir = ((curGampadStickVertical > 0) ? -1 : 1);
				MoveVertical(stickVerticalDir);
				stickVerticalCounter = 0;
			}
			else
			{
				// we are heading in the same direction as before?
				int dir = ((curGampadStickVertical > 0) ? -1 : 1);
				
				if(dir == stickVerticalDir)
				{
					stickVerticalCounter += Time.deltaTime;
					// A long frame can give several steps: with a deltaTime of 0.35 and a
					// threshold of 0.15, the loop steps twice and leaves 0.06 on the counter.
					while(stickVerticalCounter > scrollTimeThresholdVertical)
					{
						MoveVertical(stickVerticalDir);	
						stickVerticalCounter -= scrollTimeThresholdVertical;
						scrollTimeThresholdVertical -= 0.01f;
						if(scrollTimeThresholdVertical < 0.1f) 
						{
							scrollTimeThresholdVertical = 0.1f;
						}
					}
				}
				else // user changed their mind in mid-scroll
				{
					scrollTimeThresholdVertical = scrollTimeThreshold;
					stickVerticalCounter = 0f;
					stickVerticalDir = dir;		
					MoveVertical(stickVerticalDir);
				}
			}
		}
		else 
		{
			scrollTimeThresholdVertical = scrollTimeThreshold;
			stickVerticalCounter = 0f;
		}
		
		// The value is stored after the deadzone, so a stick resting inside the deadzone counts as
		// released.
		prevStickVertical = curGampadStickVertical;
		// End vertical input polling
		
		
		// Horizontal input polling
		float curGampadStickHorizontal = Input.GetAxisRaw ("Joy1 Axis 1");
		// Sony controller
		if(controllerType == ControllerTypes.Sony)
		{
			if(iPlatform == 1) // OS X
			{
				if(Input.GetKeyDown(KeyCode.JoystickButton7))
				{
					curGampadStickHorizontal = -1f;
				}
				else if(Input.GetKeyDown(KeyCode.JoystickButton5))
				{
					curGampadStickHorizontal = 1f;
				}
			}
		}
		else if(controllerType == ControllerTypes.OUYA)
		{
			// This type reads the "Horizontal" axis.
			curGampadStickHorizontal = Input.GetAxisRaw ("Horizontal");
			if(curGampadStickVertical == 0) 
			{
				curGampadStickVertical = -Input.GetAxisRaw ("Joy1 Axis 1");
			}
		}
		else if(controllerType == ControllerTypes.NVIDIA)
		{
			// Unlike the vertical read, this fifth axis is not negated.
			curGampadStickHorizontal = Input.GetAxisRaw ("Joy1 Axis 5");
			if(curGampadStickVertical == 0) 
			{
				curGampadStickVertical = -Input.GetAxisRaw ("Joy1 Axis 1");
			}
		}

        if (curGampadStickHorizontal < deadzone && curGampadStickHorizontal > -deadzone)
		{
			curGampadStickHorizontal = 0;
		}
				
		if (curGampadStickHorizontal != 0) 
		{
			// First deflection after rest: steps at once and starts a fresh interval.
			if (prevStickHorizontal == 0) 
			{				
				scrollTimeThresholdHorizontal = scrollTimeThreshold;
				stickHorizontalDir = ((curGampadStickHorizontal > 0) ? -1 : 1);
				MoveHorizontal(stickHorizontalDir);
				stickHorizontalCounter = 0;
			}
			else
			{
				// we are heading in the same direction as before?
				int dir = ((curGampadStickHorizontal > 0) ? -1 : 1);
				
				if(dir == stickHorizontalDir)
				{
					stickHorizontalCounter += Time.deltaTime;
					// Same accelerating repeat as the vertical loop, floored at 0.1 seconds.
					while(stickHorizontalCounter > scrollTimeThresholdHorizontal)
					{
						MoveHorizontal(stickHorizontalDir);
						stickHorizontalCounter -= scrollTimeThresholdHorizontal;
					scrollTimeThresholdHorizontal -= 0.01f;
						if(scrollTimeThresholdHorizontal < 0.1f) 
						{
							scrollTimeThresholdHorizontal = 0.1f;
						}
					}
				}
				else // user changed their mind in mid-scroll
				{
					scrollTimeThresholdHorizontal = scrollTimeThreshold;
					stickHorizontalCounter = 0;
					stickHorizontalDir = dir;
					MoveHorizontal(stickHorizontalDir);
				}
			}
		}
		else 
		{
			scrollTimeThresholdHorizontal = scrollTimeThreshold;
			stickHorizontalCounter = 0f;
		}
		
		prevStickHorizontal = curGampadStickHorizontal;
		// End horizontal input polling
	}
	
	// This takes the transition panel and its animation
	// parameters and updates the delay on all UIGamepadCompass 
	// on that panel.
	public void SetDelay(GameObject panel, AnimParams[] animParams) 
	{		
		float delayTime = 0.0f;
				
		for (int i = 0; i < animParams.Length; ++i) 
		{
			if (animParams[i].duration > delayTime) 
			{
				delayTime = animParams[i].duration;
			}
		}
				
		Component[] compasses = panel.GetComponentsInChildren (typeof(UIGamepadCompass), true);
		
		foreach(UIGamepadCompass c in compasses) {
			c.HoverDelay = delayTime;
		}
	}
}
