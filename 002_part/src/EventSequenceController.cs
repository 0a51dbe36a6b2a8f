/*
 * Defines serializable records for tutorial, misc, actor, camera, conversation and notification
 * steps, plus a controller that shows notifications through the GUI. Awake must run first, because
 * it caches the dungeon master and the GUI panels that every display method uses. Notifications
 * pass through a queue whose head is the one on screen. QueueNotification appends and displays
 * only when the new entry is the sole one; CloseNotification drops the head, shows the next or
 * dismisses the panel, and may advance the dungeon master's event queue. DisplayEventNotification
 * shows localized text outside that queue.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialSequence
{
	public TUTORIAL_ACTIONS tutorialAction;
	public GameObject @object;
	public GameObject object2;
	public bool boolean1;
	public bool boolean2;
	public bool boolean3;
	public int tutorialTypeIndex;
	public bool bTouchCursor;
	public bool bPCCursor;
	public bool bConsoleCursor;
	public Vector3 pos;
	public int int1;
	public string ouyaMessage;
	public string consoleMessage;
	public string pcMessage;
	public string touchMessage;
	public string message;
	public string completionMessage;
	public float nextEventDelay;
	public float arrowHeight;
	public int[] uniqueID;
	public int completionMessageID;
	
	public TutorialSequence()
	{
		message = "Insert message here";
		uniqueID = new int[10];
		ouyaMessage = "Insert OUYA message here";
		consoleMessage = "Insert console message here";
		pcMessage = "Insert pc message here";
		touchMessage = "Insert touch message here";
		completionMessage = "completion message here";
		nextEventDelay = 1.5f;
		arrowHeight = 5;
	}
}

[Serializable]
public class MiscSequence
{
	public MISC_ACTIONS miscAction;
	public GameObject @object;
	public Vector3 pos;
	public bool turnHud;
	public bool fade;
	public float fadeTime;
	public AudioClip musicClip;
	public bool boolean1;
	public bool boolean2;
	public string string1;
	public int textID;
	public AnimationClip animClip;

	public MiscSequence()
	{
		textID = -1;
		string1 = " ";
	}
}

[Serializable]
public class ActorSequence
{
	public bool boolean1;
	public GameObject actor;
	public ACTOR_ACTIONS actorAction;
	public Vector3 moveToPos;
	public Vector3 rot;
	public Vector3 lookAt;
	public float walkSpeed;
	public AnimationClip animClip;
	public int whoIsActing;
}

[Serializable]
public class CameraSequence
{
	public CAMERA_ACTIONS cameraAction;
	public float fadeTime;
	public Vector3 moveToPos;
	public Vector3 rotateTo;
	public float fieldOfView;
	public GameObject focusObject;
	public bool useCutsceneCamera;
	public bool nextEventOnEnd;
	public AnimationClip animClip;
}

[Serializable]
public class Conversation
{
	public bool pauseGame;
	public bool whichSide;
	public bool tapToContinue;
	public int whoIsSpeaking;
	public string displayText;
	public bool cameraLookAt;
	public bool playAnimation;
	public AnimationClip animClip;
	public int animClipIndex;
	public int uniqueID;

	public Conversation()
	{
		pauseGame = true;
		whichSide = false;
		tapToContinue = false;
		whoIsSpeaking = 0;
		displayText = "Insert Text Here";
		playAnimation = false;
	}
}

[Serializable]
public class Notification
{
	public Vector2 notifySize;
	public Vector2 notifyPos;
	public float notifyWidth;
	public SpriteText.Alignment_Type notifyAlignment;
	public GameObject notifyImage;
	public string notifyText;
	/// <summary>
	/// Per-platform overrides of notifyText read by DisplayNotification: slot 3 for the
	/// device-model match, slots 4 and 2 for console controller types, slot 1 for PC controls and
	/// slot 0 as the general override; higher slots are not read here.
	/// </summary>
	public string[] platformText;
	public bool notifyPause;
	public bool showPointer;
	public Vector3 pointerPos;
	/// <summary>
	/// Localization IDs in the EVENTS table used by DisplayEventNotification, in the same slot
	/// order as platformText; an unset slot holds 0 and looks up ID 0.
	/// </summary>
	public int[] uniqueID;
	/// <summary>
	/// When set, closing this notification calls the dungeon master's NextEventFromQueue, after the
	/// next queued notification, if any, is shown.
	/// </summary>
	public bool advanceEvent;

	/// <summary>
	/// Both constructors allocate the two arrays, so display code can index slots 0 to 4 without a
	/// null check; entries start as null or 0.
	/// </summary>
	public Notification()
	{
		platformText = new string[10];
		uniqueID = new int[10];
	}

	/// <summary>
	/// Leaves showPointer and advanceEvent false and every platform text null, so
	/// DisplayNotification falls back to notifyText.
	/// </summary>
	public Notification (bool pause, Vector2 position, Vector2 size, float width, string @string, GameObject image, SpriteText.Alignment_Type alignment)
	{
		platformText = new string[10];
		uniqueID = new int[10];
		notifySize = size;
		notifyPos = position;
		notifyWidth = width;
		notifyImage = image;
		notifyText = @string;
		notifyPause = pause;
		notifyAlignment = alignment;
	}
}

[Serializable]
public class SequenceContainerObject
{
	public TutorialSequence tutorialSequence;
	public MiscSequence miscSequence;
	public ActorSequence actorSequence;	
	public CameraSequence cameraSequence;	
	public Conversation conversation;
	public Notification notification;
	public SEQUENCE_TYPES sequenceType;
	public bool bStopOnSkip; // should an event stop when dungeon master skips an event queue? yes
	public bool bDontWaitForInput;
	public float nextEventTimer;	
	public bool showCursor; // used in the editor
	public Vector3 cursorLocation; // used in the editor
	public bool disabled;
}

[Serializable]
public class EventSequenceController : MonoBehaviour
{
	protected DungeonMaster gDM;
	GameObject ezGUI;
	public Camera cutsceneCamera;
	public UIPanel gEventPanel;
	public Transform gEventPanelTransform;
	EventSequence gEventSequence;
	public int gEventSequenceIndex;
	
	Transform gConvoPanelMgrTransform;
	public UIPanelManager gConvoPanelManager;
	Transform gConvoPanelTransform;
	UIPanel gConvoPanel;
	Transform gConvoPanelBackgroundTransform;
	public PackedSprite gConvoPanelBackground;
	public Transform[] gConvoPortraits = new Transform[4];
	
	public UIPanel gNotification;
	public Transform gNotificationTransform;
		
	public Transform gNotificationBgTransform;
	public UIButton gNotificationBg;
	
	public Transform gNotificationTextTransform;
	public SpriteText gNotificationText;
	
	/// <summary>
	/// Pending notifications, head first; index 0 is the one on screen. The field is null until the
	/// first QueueNotification and becomes an empty array after the last one is closed.
	/// </summary>
	public Notification[] gNotificationQueue;
	
	public UIBtnChangePanel gNotificationNextBtn;
	// cutscene vars
	public GameObject[] actors;
	
	/// <summary>
	/// Caches the dungeon master and the GUI panels by scene name and hierarchy path. These paths
	/// must match the scene, because every display method uses the cached references directly.
	/// </summary>
	public virtual void Awake()
	{
		GameObject gDMGameObject = GameObject.Find("Dungeon");
		gDM = (DungeonMaster) gDMGameObject.GetComponent(typeof(DungeonMaster));
		ezGUI = GameObject.Find("EZ GUI");
		if (ezGUI) 
		{
			gConvoPanelMgrTransform = ezGUI.transform.Find("Conversation Panel Manager");
			gConvoPanelManager = (UIPanelManager) gConvoPanelMgrTransform.GetComponent(typeof(UIPanelManager));
			
			gConvoPanelBackgroundTransform = ezGUI.transform.Find("Conversation Panel Manager/Background");
			gConvoPanelBackground = (PackedSprite)	gConvoPanelBackgroundTransform.GetComponent(typeof(PackedSprite));
			
			gConvoPanelTransform = gConvoPanelMgrTransform.Find("Conversation");
			gConvoPanel = (UIPanel) gConvoPanelTransform.GetComponent(typeof(UIPanel));

			gEventPanelTransform = ezGUI.transform.Find("Game Panel Manager/Event Panel");
			gEventPanel = (UIPanel) gEventPanelTransform.GetComponent(typeof(UIPanel));
		}
		gNotificationTransform = ezGUI.transform.Find("Game Panel Manager/Notification Panel");
		gNotification = (UIPanel) gNotificationTransform.GetComponent(typeof(UIPanel));
		// Each child lookup under the notification panel is checked, so a missing child leaves its
		// field null rather than failing here.
		if (gNotification)
		{
			Transform uiButtonTransform = gNotification.transform.Find("Back Button");
			if (uiButtonTransform) gNotificationNextBtn = (UIBtnChangePanel) uiButtonTransform.GetComponent(typeof(UIBtnChangePanel));
			
			gNotificationBgTransform = gNotification.transform.Find("Background");
			if (gNotificationBgTransform) gNotificationBg = (UIButton) gNotificationBgTransform.GetComponent(typeof(UIButton));
			
			gNotificationTextTransform = gNotification.transform.Find("Text");
			if (gNotificationTextTransform) gNotificationText = (SpriteText) gNotificationTextTransform.GetComponent(typeof(SpriteText));
		}
		

		// A camera assigned in the inspector is disabled here, while one found by name keeps
		// whatever enabled state it already has.
		if (!cutsceneCamera)
		{
			GameObject cutsceneCameraObject = GameObject.Find("Cutscene Camera");
			if (cutsceneCameraObject) cutsceneCamera =  (Camera) cutsceneCameraObject.GetComponent(typeof(Camera));
		}
		else
		{
			cutsceneCamera.enabled=false;
		}
		
		GameObject actorsGameObj = GameObject.Find("Actors");
	}
	
	/// <summary>
	/// Uses a fixed, centred layout: a 600 by 400 box at the origin with text wrapped at 570 and no
	/// image. advanceEvent decides whether closing it moves the event queue on.
	/// </summary>
	public virtual void RegularNotification(string displayText, bool pauseGame, bool advanceEvent)
	{
		Notification notification = new Notification(pauseGame,new Vector2(0,0),new Vector2(600,400),570, displayText, null, SpriteText.Alignment_Type.Center);
		notification.advanceEvent = advanceEvent;
		QueueNotification(notification);
	}
	
	public virtual void AdjustableNotification(bool pauseGame, Vector2 position, Vector2 dimensions, string displayText, GameObject imageToDisplay, SpriteText.Alignment_Type alignment)
	{
		// Text wraps at 80 percent of the box width, so a 500-wide box wraps at 400.
		float textWidth = dimensions.x*0.8f;
		Notification notification = new Notification(pauseGame, position, dimensions, textWidth, displayText, imageToDisplay, alignment);
		// advanceEvent stays false, so closing this notification never advances the event queue.
		QueueNotification(notification);
	}

	/// <summary>
	/// Appends by copying into a UnityScript Array and back into a new builtin array, so each call
	/// costs time in proportion to the queue length.
	/// </summary>
	public virtual void QueueNotification(Notification thisNotification)
	{
		UnityScript.Lang.Array notificationArray = new UnityScript.Lang.Array();
		if (gNotificationQueue != null) notificationArray = new UnityScript.Lang.Array(gNotificationQueue);
		
		notificationArray.Push(thisNotification);
		gNotificationQueue = (Notification[]) notificationArray.ToBuiltin(typeof(Notification));
		// Displays only when this entry is the sole one, meaning the queue was null or empty.
		// Queuing B while A is on screen gives [A, B], and B waits for CloseNotification.
		if (gNotificationQueue.Length == 1)	DisplayNotification(gNotificationQueue[0]);
	}
	
	/// <summary>
	/// Replaces whatever the panel held and overwrites the dungeon master's pause flag with this
	/// notification's own, so a non-pausing notification shown after a pausing one unpauses the
	/// game.
	/// </summary>
	public virtual void DisplayNotification(Notification thisNotification)
	{
		gDM.gPauseGame = thisNotification.notifyPause;
		gNotification.BringIn();
		// The next button is shown so the player can close the notification;
		// DisplayEventNotification hides it instead.
		gNotificationNextBtn.Hide(false);
		
		gNotificationBg.SetSize(thisNotification.notifySize.x, thisNotification.notifySize.y);
		
		// Each axis is set by reading the position, changing one component and writing it back,
		// because Transform.position returns a Vector3 copy; z keeps its scene value.
		float newgNotificationBgTransformPosition = thisNotification.notifyPos.x;
		Vector3 vectorgNotificationBgTransformPosition = gNotificationBgTransform.position;
		vectorgNotificationBgTransformPosition.x = newgNotificationBgTransformPosition;
		gNotificationBgTransform.position = vectorgNotificationBgTransformPosition;
		
		float newgNotificationTransformPosition = thisNotification.notifyPos.y;
		Vector3 vectorgNotificationTransformPosition = gNotificationBgTransform.position;
		vectorgNotificationTransformPosition.y = newgNotificationTransformPosition;
		gNotificationBgTransform.position = vectorgNotificationTransformPosition;
		
		float newgNotificationTextTransformPositionX = thisNotification.notifyPos.x;
		Vector3 vectorgNotificationTextTransformPosition = gNotificationTextTransform.position;
		vectorgNotificationTextTransformPosition.x = newgNotificationTextTransformPositionX;
		gNotificationTextTransform.position = vectorgNotificationTextTransformPosition;
		
		float newgNotificationTextTransformPositionY = thisNotification.notifyPos.y;
		Vector3 vectorgNotificationTextTransformPosition2 = gNotificationTextTransform.position;
		vectorgNotificationTextTransformPosition2.y = newgNotificationTextTransformPositionY;
		gNotificationTextTransform.position = vectorgNotificationTextTransformPosition2;
		
		
		if (thisNotification.notifyAlignment == SpriteText.Alignment_Type.Left) // hack for the tutorial boss notice
		{
			// This overrides the Y just set, so left-aligned notifications sit at this fixed
			// height whatever notifyPos.y holds.
			float spriteTextpositionFixY = -17.70f;
			Vector3 vectorgNotificationTextTransformPosition3 = gNotificationTextTransform.position;
			vectorgNotificationTextTransformPosition3.y = spriteTextpositionFixY;
			gNotificationTextTransform.position = vectorgNotificationTextTransformPosition3;
		}
		
		gNotificationText.maxWidth = thisNotification.notifyWidth;
		
		// Takes the first non-empty override in priority order: slot 3 on a device-model match,
		// slot 4 for the first console controller group, slot 2 for the other console type, slot 1
		// with PC controls, then slot 0. Only when every applicable slot is empty is notifyText
		// shown; for example, with PC controls, slot 1 empty and slot 0 set, slot 0 is shown.
		if (SystemInfo.deviceModel.Contains("OUYA") && thisNotification.platformText != null && !string.IsNullOrEmpty(thisNotification.platformText[3]) && thisNotification.platformText[3] != string.Empty) gNotificationText.Text = thisNotification.platformText[3];
		else if (gDM.bConsoleControls && (gDM.controllerType == ControllerTypes.NVIDIA || gDM.controllerType == ControllerTypes.XBOX) && thisNotification.platformText != null && !string.IsNullOrEmpty(thisNotification.platformText[4]) && thisNotification.platformText[4] != string.Empty) 
		{
			gNotificationText.Text = thisNotification.platformText[4];
		}
		else if (gDM.bConsoleControls && gDM.controllerType == ControllerTypes.Sony && thisNotification.platformText != null && !string.IsNullOrEmpty(thisNotification.platformText[2]) && thisNotification.platformText[2] != string.Empty)
		{
			gNotificationText.Text = thisNotification.platformText[2];
		}
		else if (PlayerPrefsScript.PCControls && thisNotification.platformText != null && !string.IsNullOrEmpty(thisNotification.platformText[1]) && thisNotification.platformText[1] != string.Empty)
		{
			gNotificationText.Text = thisNotification.platformText[1];
		}
		else if (!string.IsNullOrEmpty(thisNotification.platformText[0]) && thisNotification.platformText != null && thisNotification.platformText[0] != string.Empty)
		{
			gNotificationText.Text = thisNotification.platformText[0];
		}
		else gNotificationText.Text = thisNotification.notifyText;
		
		gNotificationText.SetAlignment(thisNotification.notifyAlignment);
		// Only shown here; neither display method hides it.
		if (thisNotification.showPointer) gDM.myGUI.gPointerGlove.Hide(false);
	}
	
	/// <summary>
	/// Shows a localized event message without touching the queue or the pause flag, so
	/// CloseNotification does not track it. The next button is hidden rather than shown.
	/// </summary>
	public virtual void DisplayEventNotification(Notification thisNotification)
	{
		gNotification.BringIn();
		gNotificationNextBtn.Hide(true);
		
		gNotificationBg.SetSize(thisNotification.notifySize.x, thisNotification.notifySize.y);
		
		float newgNotificationBgTransformPosition = thisNotification.notifyPos.x;
		Vector3 vectorgNotificationBgTransformPosition = gNotificationBgTransform.position;
		vectorgNotificationBgTransformPosition.x = newgNotificationBgTransformPosition;
		gNotificationBgTransform.position = vectorgNotificationBgTransformPosition;
		
		float newgNotificationTransformPosition = thisNotification.notifyPos.y;
		Vector3 vectorgNotificationTransformPosition = gNotificationBgTransform.position;
		vectorgNotificationTransformPosition.y = newgNotificationTransformPosition;
		gNotificationBgTransform.position = vectorgNotificationTransformPosition;
		
		float newgNotificationTextTransformPositionX = thisNotification.notifyPos.x;
		Vector3 vectorgNotificationTextTransformPosition = gNotificationTextTransform.position;
		vectorgNotificationTextTransformPosition.x = newgNotificationTextTransformPositionX;
		gNotificationTextTransform.position = vectorgNotificationTextTransformPosition;
		
		float newgNotificationTextTransformPositionY = thisNotification.notifyPos.y;
		Vector3 vectorgNotificationTextTransformPosition2 = gNotificationTextTransform.position;
		vectorgNotificationTextTransformPosition2.y = newgNotificationTextTransformPositionY;
		gNotificationTextTransform.position = vectorgNotificationTextTransformPosition2;
		
		gNotificationText.maxWidth = thisNotification.notifyWidth;
		
		// Uses the same platform order as DisplayNotification but with no fallback: the chosen
		// uniqueID slot is looked up even when it was never set, in which case it is 0.
		if (SystemInfo.deviceModel.Contains("OUYA")) gNotificationText.Text = DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.EVENTS), thisNotification.uniqueID[3]);
		else if (gDM.bConsoleControls && (gDM.controllerType == ControllerTypes.NVIDIA || gDM.controllerType == ControllerTypes.XBOX)) gNotificationText.Text = DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.EVENTS), thisNotification.uniqueID[4]);
		else if (gDM.bConsoleControls && gDM.controllerType == ControllerTypes.Sony) gNotificationText.Text = DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.EVENTS), thisNotification.uniqueID[2]);
		else if (PlayerPrefsScript.PCControls) gNotificationText.Text = DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.EVENTS), thisNotification.uniqueID[1]);
		else gNotificationText.Text = DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.EVENTS), thisNotification.uniqueID[0]);
		
		
		if (thisNotification.showPointer) gDM.myGUI.gPointerGlove.Hide(false);
	}
	
	/// <summary>
	/// Removes the notification on screen; a null queue makes this a no-op.
	/// </summary>
	public virtual void CloseNotification()
	{
		if (gNotificationQueue != null)
		{
			UnityScript.Lang.Array notificationArray = new UnityScript.Lang.Array(gNotificationQueue);
			// Read before the removal, because the head is gone afterwards.
			bool advanceEvent = gNotificationQueue[0].advanceEvent;
			if (notificationArray.length > 0)notificationArray.RemoveAt(0);
			gNotificationQueue = (Notification[]) notificationArray.ToBuiltin(typeof(Notification));
			
			// Showing the next notification applies its own pause flag; dismissing leaves the flag
			// as the closed notification set it.
			if (gNotificationQueue.Length == 0) gNotification.Dismiss();
			else DisplayNotification(gNotificationQueue[0]);
			// Runs after the next notification is displayed. Closing A (advanceEvent true) from
			// [A, B] shows B and then asks the dungeon master for the next event.
			if (advanceEvent) gDM.NextEventFromQueue();
		}
	}
}
