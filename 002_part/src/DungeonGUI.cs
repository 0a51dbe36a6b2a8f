using UnityEngine;

[System.Serializable]
public partial class DungeonGUI : MonoBehaviour
{

	/// <summary>
	/// Static and NonSerialized, so these metrics are shared by every instance and are not saved
	/// with the scene; they hold their type's default until set at runtime.
	/// </summary>
	[System.NonSerialized]
	public static float screenRatio;		// Screen aspect ratio
	[System.NonSerialized]
	public static float screenMultiplier;	// Screen Multiplier for sprite placement
	[System.NonSerialized]
	public static float screenLSide;		// Left-most side of the screen	
	[System.NonSerialized]
	public static float screenRSide;		// Right-most side of the screen		


	/// <summary>
	/// Components are divided by 255 because Color takes values from 0 to 1, so 133 becomes about
	/// 0.52; alpha 255/255 is fully opaque.
	/// </summary>
	[System.NonSerialized]
	public static Color ParchmentRed = new Color(133f/255f, 12f/255f, 12f/255f, 255f/255f);

	/// <summary>
	/// Same 0 to 1 scaling as ParchmentRed, so 74 becomes about 0.29 and alpha stays at 1.
	/// </summary>
	[System.NonSerialized]
	public static Color ParchmentBrown = new Color(74f/255f, 38f/255f, 9f/255f, 255f/255f);
	
	private Transform gTargetBox;
	private bool bTargetBoxOnScreen;
	
	private UIScrollList gEnemyProfilePic;
	
	private SpriteText gEnemyNameLabel;
	
	private	SpriteText gEnemyHPLabel;
	private	SpriteText gEnemyHPLabelDS;
	
	private bool bArrowIsAnimating;
	public Camera UICamera;
	private GameObject gAttackObject;
	private PackedSprite gAttackArrow;
	
	private	SpriteText gAttackChance; 						// attackchance text label
	private	SpriteText gAttackChanceDS;						// attackchance text dropshadow
	private	SpriteText gAttackDamage;							// attackdamage text label
	private	SpriteText gAttackDamageDS;					// attackdamage text dropshadow
	
	private	SpriteText gStatusChance;						// statuschance text label
	private	SpriteText gStatusChanceDS;						// statuschance text dropshadow
	private	Transform  gControlBarTransform;					
	
	private	UIScrollList gPlayerSelect;
	private PackedSprite gPlayerSelectBg;	
	
	[HideInInspector]
	public DungeonInventory gInventory; 	
	[HideInInspector]
	public PackedSprite gPointerGlove;
	private PackedSprite gGroupIcon;
	private PackedSprite gGroupIcon2;
	
	private UIScrollList gAbilitySelect;

	private PackedSprite gAbilityBg;

	private	SpriteText gAbilityName;				// the ability name label


	private	SpriteText gNameLabel;
	private	SpriteText gLevelLabel;				// player level
	
	private	SpriteText gHPLabel;					// player health
	private	SpriteText gHPLabelDS;					// player health label dropshadow
	private	SpriteText gMoveLabel;					// player movement
	private	SpriteText gStrengthLabel;			// player strength
	private	SpriteText gDefenseLabel;				// player defense

	private UIButton gFireStatus;
	private UIButton gFrozenStatus;
	private UIButton gPoisonedStatus;
	private UIButton gStunnedStatus;
	
	private UIButton gTargetFireStatus;
	private UIButton gTargetFrozenStatus;
	private UIButton gTargetPoisonedStatus;
	private UIButton gTargetStunnedStatus;	
	
	private UIActionBtn gPauseButton;          // Pause button obj
	private UIActionBtn gFFButton;             // Fast Forward button obj
	private UIActionBtn gInvButton;            // Inventory button obj
	
	private UIActionBtn gEndButton;
	private PackedSprite gEndButtonBg;
	private PackedSprite gPlayerAttackArrow;
	private bool bEndTurnVisible;

	private UIButton gCameraResetButton;			// some buttons for the camera
	private UIButton gCameraRotateLeftButton;
	private UIButton gCameraRotateRightButton;	

	private UIButton gSkipButton;			// call turn skip function on this guy

	private UnityEngine.Transform gHelpingHandRotate;
	private UnityEngine.Transform gHelpingMouseRotate;

	private UIPanelManager gGamePanelManager;
	private UnityEngine.Transform gSphereAbilityGUITransform;
	private SphereAbilityInputDelegate gSphereAbilityDelegate;
	private UIPanel gSphereAbilityDescriptionPanel;
	private UnityEngine.Transform gSphereAbilityDescriptionPanelTransform;
	private SpriteText gSphereAbilityDescriptionTitle;
	private SpriteText gSphereAbilityDescriptionText;
	private int gLastGoodAbilityIndex;

	private UnityEngine.Transform gSpherePlayerGUITransform;
	private SpherePlayerInputDelegate gSpherePlayerDelegate;
	private UIPanel gSpherePlayerDescriptionPanel;
	private UnityEngine.Transform gSpherePlayerDescriptionPanelTransform;
	private SpriteText gSpherePlayerDescriptionTitle;
	private SpriteText gSpherePlayerDescriptionText;
	private int gLastGoodPlayerIndex;
	
	private bool bWheelRotating;
	
	// the parchment things n stuff
	private UnityEngine.Transform gParchmentBG;
	private SpriteText gParchmentText;
	private UnityEngine.Transform gParchmentLeft;
	private UnityEngine.Transform gParchmentRight;
	private string[] gParchmentString;
	private int gParchmentIndex;
		
	private UIScrollList gLootScroll;
	private UISlider gLootSlider;
	
	/// <summary>
	/// Appended after a gold amount, which is why it begins with a space, so 50 reads as "50 Gold
	/// Pieces".
	/// </summary>
	private string gGoldString = " Gold Pieces";

	private UIPanel gPullDownPanel;

	// Notification panel
	private UIPanel gNotification;
	private UnityEngine.Transform gNotificationTransform;

	/// <summary>
	/// Seconds that combat messages stay up; distinct from the per-slot values in gCombatFadeTime.
	/// </summary>
	private float gCombatTime = 3f;
	/// <summary>
	/// One fade time per combat message slot, 2 to 9 seconds in one-second steps; this array must
	/// keep the same length as gNumCombatStrings or indexing by slot will run past its end.
	/// </summary>
	private float[] gCombatFadeTime = new float[] { 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f };
	/// <summary>
	/// Sizes gCombatElements, gCombatMessage and gCombatStringTime in the constructor, and must
	/// match the length of gCombatFadeTime (8).
	/// </summary>
	private int gNumCombatStrings = 8;
	private SpriteText[] gCombatElements;
	private SpriteText gCombatElementTop;
	private Message[] gCombatMessage;
	private float[] gCombatStringTime;

	/// <summary>
	/// Sizes gCardScroll, gCardWeapon, gCardArmor, gTabs and gTabButtons together, so all per-tab
	/// arrays share one index range of 0 to 4.
	/// </summary>
	private int gNumTabs = 5;
	private UnityEngine.Transform gPortraitParent;
	/// <summary>
	/// Fixed at four entries, independent of gNumTabs, so portrait indices run 0 to 3 while tab
	/// indices run 0 to 4.
	/// </summary>
	private UnityEngine.Transform[] gFullPortraits = new UnityEngine.Transform[4];
	private SpriteText gCardName;
	private UIScrollList[] gCardScroll;
	private UIScrollList tempScroll;
	private EntityInfo gCardEntity;
	private UnityEngine.Transform[] gCardWeapon;
	private UnityEngine.Transform[] gCardArmor;
	
	private SpriteText gCardLevelLabel;
	private SpriteText gCardXPLabel;
	private SpriteText gCardHPLabel;
	private SpriteText gCardMoveLabel;
	private SpriteText gCardStrengthLabel;
	private SpriteText gCardStrengthNameLabel;
	private SpriteText gCardDefenseLabel;

	private Transform[] gTabs;
	private UIButton[] gTabButtons;
	private int gCurrentTab;

	/// <summary>
	/// Each prefix ends with a space so a stat value can be appended directly, so 12 becomes "HP:
	/// 12".
	/// </summary>
	private string gHPFormat = "HP: ";
	private string gMoveFormat = "Move: ";
	private string gStrengthFormat = "Strength: ";
	private string gMagicFormat = "Magic: ";
	private string gDefenseFormat = "Defense: ";
	
	private Transform gMainHUD;
	private bool gMainHUDVisible;		

	private bool gAbilityVisible;
	
	/// <summary>
	/// Index of the attack selected by default when attack mode opens.
	/// </summary>
	private int gInitAttackIndex;			// the initial attack when player first enters attack mode

	private Transform gCharacterMenu;
	
	private Transform gLootPopup;
	
	// Game Menu components
	private UIPanelManager gPauseMenu;		// also contains the character, monster, and game state panels
	
	// Level Complete screws
	private UIPanel gLevelCompletePanel;
	private SpriteText gLCPHeader;
	private SpriteText gLCPDamageDealt;
	private SpriteText gLCPDamageTaken;
	private SpriteText gLCPDamageHealed;
	private SpriteText gLCPXPEarned;
	private SpriteText gLCPGoldAccrued;
	private SpriteText gLCPSecrets;
	private SpriteText gLCPDamageDealtLabel;
	private SpriteText gLCPDamageTakenLabel;
	private SpriteText gLCPDamageHealedLabel;
	private SpriteText gLCPXPEarnedLabel;
	private SpriteText gLCPGoldAccruedLabel;
	private SpriteText gLCPSecretsLabel;
	

	private UIPanelManager gConvoPanelManager;
	private UnityEngine.Transform gConvoPanelTransform;
	
	private SpriteText gCombatOnOff;						// current label for the state of combat display
	private SpriteText gTutorialMessage;					// the text field for tutorial text
	
	private Transform gCombatMessages;					// the parent container for the combat message controller objects
	
	private UIPanel gYourTurnPanel;
	private Transform gYourTurnTransform;
	private PackedSprite gYourTurn;
	
	private GameObject gSavingGameSprite;		// the top sprite text saying the game is saving
	
	// Potion panel stuff
	private UIPanel gPotionPanel;
	private Transform gPotionPanelTransform;
	private SpriteText gPotionPanel_EffectText;
	private SpriteText gPotionPanel_DurationText;
	private SpriteText gPotionPanel_CurrentText;
	private SpriteText gPotionPanel_CurrentLabel;
	/// <summary>
	/// Holds the chosen potion until the player confirms its effect; public so other scripts can
	/// set or read it.
	/// </summary>
	public DungeonItem potionToDrink;			// store the potion here untill they ok effect
	
	protected DungeonMaster gDM;  // Dungeon Master game object
	protected Dungeon gDungeon;

	protected EventSequenceController gEvtController;
	private GameObject ezGUI;

	private Touch gPossibleSelect;
	private bool bCanSelect;
	
	private bool bBlockInput;

	// Holding down hold buttons
	private bool bTrackHoldTime;
	/// <summary>
	/// Public so these timings can be set in the Inspector; bTrackHoldTime gates whether hold time
	/// is being tracked.
	/// </summary>
	public float iTrackHoldTime;
	public float iTrackMoveTime;

	private bool bBlockScreen;
	private bool bGameOver;

	// Hold the event sequence
	private EventSequence gEventSequence;
	private int gEventSequenceIndex;

	// Hold the dialogue
	private UIPanel gEventPanel;
	private Transform gEventPanelTransform;
	private UIBtnChangePanel gNextEventButton;
	
	// Hold the skip button so the convo messages can turn it back on
	private bool bTurnSkipButtonBackOn;
	private bool bYourTurnActive;

	// See what the last state of the NVIDIA 13 Axis was
	private bool prevNvidia13Axis;
	
	private bool bCellPhoneScreen = false;
	private bool bLookingAtPurchasedPotions = false;
	// Holds the time that the pause button was pressed
	public float fTimeAtPause;

	/// <summary>
	/// Every per-slot array is allocated here, so each combat slot and each tab slot has an entry
	/// from construction; the element references themselves stay null until assigned elsewhere.
	/// </summary>
	public DungeonGUI()
	{
		// The constructor runs before the field initializers' values could change, so the arrays
		// are sized from gNumCombatStrings (8) and gNumTabs (5); altering either count later will
		// not resize these arrays.
		gCombatElements = new SpriteText[gNumCombatStrings];
		gCombatMessage = new Message[gNumCombatStrings];
		gCombatStringTime = new float[gNumCombatStrings];
		gCardScroll = new UIScrollList[gNumTabs];
		gCardWeapon = new UnityEngine.Transform[gNumTabs];
		gCardArmor = new UnityEngine.Transform[gNumTabs];
		gTabs = new Transform[gNumTabs];
		gTabButtons = new UIButton[gNumTabs];
	}
}
