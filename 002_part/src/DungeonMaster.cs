using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class DungeonMaster :  MonoBehaviour
{


	//This is an in-game cheat for testing.
	public bool bGodMode = false;
	
	//Sounds that are played by the player, usually unlocked for active player
	public GameSoundEffects gameSoundEffects;
	
	public DeviceTypes	deviceType;
	
	public ControllerTypes controllerType;
	
	//Materials for changeable door objects
	public Material gMainDoorMaterial;	
	public Material gAltDoorMaterial;
	
	//We want this as a variable later on for instantiate
	public GameObject gSmokeParticle;
	
	public GameObject timerObject;
	
	//This is our "seleced character"
	protected Transform gSelection;
	
	//What just got bumped into
	protected Transform gEntity;
	
	//Other uses
	protected Transform gOther;
	protected Transform gCursorTarget;
	
	//Player list
	//Uses Transform to get the object
	protected Array gPlayerList = new Array();
	
	//Enemy list
	protected Array gEnemyList = new Array();
			
	//Door list
	protected Array gDoorList = new Array();
	
	//Chest list
	protected Array gChestList = new Array();
	[System.NonSerialized]
	public Array gTriggeredWallsList = new Array();
	[System.NonSerialized]
	public Array gTriggeredDoorList = new Array();
	[System.NonSerialized]
	public Array gTriggeredSecretList = new Array();
	
	protected Transform gEscort, gEscortTile;
	
	//Regular version of stat block for access
	public EntityInfo[] gPlayerInfoList = new EntityInfo[4];
	
	public Transform[] gPlayerTileList = new Transform[4];
	
	protected Transform lastSelectedPlayer;
	
	[System.NonSerialized]
	public bool[] gHiddenWallsList;
	//Duplicate of gHiddenWallsList
	private bool[] gHiddenWallsListDuplicate;
	//Internal only: stores all the indexes of the walls, so we don't have to scan through the array any more
	public int[] gHiddenWallIndexes;
	
	// For hidden door lists can't be in editor, save the original setting of doors
	public DoorInfo[] gHiddenDoorList;

	// For hidden pillars - used to become invisible if the same location as a destroyed wall
	public StaticInfo[] gPillarList;
	
	// Don't want to add stuff to the editor, so use an array to store hidden secret doors
	[System.NonSerialized]
	public Array		gHiddenSecretList = new Array();
	
	//Had too many issues with this - it works for the test maps we have! :)
	private bool gDontMakeTransparentWalls = false;
	
	//Saving fogvisibility player values
	//True is set fog of war on, false off
	public bool[] gFogVisibilitySave;
	
	//Saving rewards as well
	[HideInInspector]
	public int[] gRewardSave;
	//Saving water levels
	[HideInInspector]
	public bool[] gWaterLevelSave;
	
	private int currentRotation = -1;
	
	private int oldRotation = 0;
	
	[HideInInspector]
	public bool targetXYChanged = false;
	[HideInInspector]
	public bool selectionChanged = false;
	public DungeonCamera cameraScript;
	
	protected Array gAoEArray = new Array();
	
	//We keep an Array of AoE's to check targets with later.
	private Array gAoETargetArray = new Array();

	// Filled out by pathfinding functions
	private Vector3[] gPath;
	protected Vector3[] gPlayerPath;
	
	public bool	gBlockInput = false;
	
	public bool	bWaitForDeath = false;	//Tracks whether a freemove requires you to wait for the player's death before taking movement action
	
	/// <summary>
	/// Indexes into PathTile for each kind of path marker. -1 means no marker.
	/// </summary>
	private int gPathIndexNone 					= -1;
	private int gPathIndexStandalone 		= 0;
	private int gPathIndexStart 				= 1;
	private int gPathIndexStraight 			= 2;
	private int gPathIndexCorner 				= 3;
	private int gPathIndexCornerFlip 		= 4;
	private int gPathIndexEnd 					= 5;
	protected int gPathIndexMove 				= 6;
	protected int gPathIndexEnemy 			= 7;
	protected int gPathIndexFriendly		= 8;
	protected int gPathIndexTrap 				= 9;
	protected bool bPathBlocked = false;
	protected bool bPathOutOfRange = false;
	
	protected Dungeon gDungeon;
	[HideInInspector]
	public DungeonGUI myGUI;
	private OverheadTextManager gTextManager = null;
	
	public bool bPlayerTurn = true;
	public bool bEscortTurn = false;
	
	// Which player is selected
	public int 	nSelectedPlayer;
	
	// Camera Target
	private Transform gCameraTarget;

	// Camera
	public GameObject 	gCamera;
	
	// Tiles
	public GameObject[]			PathTile;
	private Transform PathLayer;
		
	private Transform CacheLayer;
	
	protected Transform IndicatorLayer;

	private Transform AoELayer;
		
	private Transform gTileLayer;
		
	private Transform gWallLayer;
	
	// Cursor
	public Transform	gCursor;
		
	public CursorInfo  	gCursorInfo;
	
	[HideInInspector]
	public bool			bGameOver = false;
	
	[HideInInspector]
	public PlayerPrefsScript	playerPrefsScript;

	[HideInInspector]
	public TrapInfo		gActiveTrap;
	
	[HideInInspector]
	public bool			gStopMove	= false;
	protected bool			bYieldForStatus	= false;
	public bool				gPauseGame = true;
	private bool			gDMPaused	= false;
	
	public bool				bFreeMove	= false;
	public bool				bNormalGoldDrop	= false;
		
	protected bool bFirstLoop = true;
	[HideInInspector]
	public bool	bInitialSetup = true;		//True at launch/initial generation, false every other time (save file, moving levels, etc)
	[HideInInspector]
	public bool	gameWasLoaded = false;
	public int	iGameWasLoaded;
	
	
	//EVENT TIME
	public bool eventAtStart;
	public bool bDoChapterIntro = true;
	public GameObject eventToTrigger;
	
	public bool bEventRunning;
	public EventSequence eventRunningGO;
	
	public bool bConsoleControls = false;
	
	//Can't see bool
	[HideInInspector]
	public bool bSightDirty = false;
	private bool bDoubleTime = false;
	
	[HideInInspector]
	public CombatOnOffScript combatOnOffText;
	
	protected bool bStartOver = false;
	
	public bool bResetOnDeath = false;
		
	//Stat Trackers
	[HideInInspector]
	public int	statDamageDealt = 0;
	[HideInInspector]
	public int	statDamageTaken = 0;
	[HideInInspector]
	public int	statDamageHealed = 0;
	[HideInInspector]
	public int	statXPEarned = 0;
	[HideInInspector]
	public int	statGoldAccrued = 0;
	[HideInInspector]
	public int	statSecretsFound = 0;
	
	[HideInInspector]
	public int	gAoECounter = 0;
	
	private bool bTutorialAttack = false;
	
	public string chapterIntroMain;
	public int     chapterIntroMainID;
	
	public string   chapterIntroSubText;
	public int     chapterIntroSubTextID;
	
	/// <summary>
	/// One entry per level. Which levels count as having a secret is set by this fixed table.
	/// </summary>
	private Array totalSecrets = new Array( new object[] {0,1,1,0,1,1,0,1,1,0,1,1,0,1,0,0});
	
	public int    saveIndex;
	
	private Transform waitForSelectionTarget;
	private Transform waitForSelectionTarget2;

	public GameObject cameraTexture;
	
	[System.NonSerialized]
	public static Transform cachedTile;
	
	//Cached target object
	[System.NonSerialized]
	public static Transform cachedTargetObj;
	
	/// <summary>
	/// Move-marker tiles are pooled here so they can be reused rather than made again.
	/// </summary>
	private Array gMoveTilePool = new Array();

	private float gQueueTimer = 0; // time to do stuff in queue
	private bool bQueueTimer = false;
	
	public TurnMonitorScript turnMonitor;
	public LevelMonitorScript levelMonitor;
	
	public bool allowGroupMove = true; //Whether you can do a group move to surround an enemy without others getting in your way
	
	public bool bEmitWalkDust = true;
	
	public bool bEscortMission = false;
	
	public bool bUseAltPathing = false;
	
	public bool bDebugHideWallObjects = false;
	
	private bool bPlayAdColony = false;
	public float  fAdColonyTimePassed = 0;
	
	public Array sDeactivatedThisTurnList = new Array();
	public Array sTriggeredThisTurnList   = new Array();
	
	public  Array sSpawnedRewards = new Array();
	public  Array sDeadList = new Array();
	
	public GameObject[] disabledObjsToCheckAtStartup;
	public bool bIsOUYA = false;
	
	//--------- New Queued Event System -------//
	//This event queue handles events that can chain off one another
		// the first list is the game object event
		// second list is the command
		// third list is an arg for the command
	private Array eventQueueManager = new Array();
	private bool eventQueueRunning = false;
	
	
	/// <summary>
	/// Finds the dungeon, cursor and path grid before any Start runs, so other scripts can rely on
	/// them from their own Start.
	/// </summary>
	public virtual void Awake()
	{
		gDungeon = GetComponent<Dungeon>();
		gCursor = transform.Find("Cursor");
		gCursorInfo = gCursor.GetComponent<CursorInfo>();
		ScanPath();
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			GameCenterBinding.showCompletionBannerForAchievements();
		
		if (SystemInfo.deviceModel.Contains("OUYA"))
		{
			Debug.Log("Found OUYA!");
			bIsOUYA = true;
			bConsoleControls = true;
		}
	}
	
	public virtual void Start()
	{
		// The on-screen cursor is only used with console controls.
		if (!bConsoleControls && gCursor)
			gCursor.gameObject.active = false;
		
		if (UIGamepadManager.Exists())
			UIGamepadManager.instance.SetUseGamepad(bConsoleControls);
		
		bStartOver = false;
		
		// If CameraFadeAdd gives nothing back, the existing fade is fetched instead. Without the
		// chapter intro, the fade starts fully clear.
		cameraTexture = iTween.CameraFadeAdd();
		if (!cameraTexture)
			cameraTexture = iTween.GetCameraFade();
		
		if (!bDoChapterIntro)
			cameraTexture.guiTexture.color = new Color(0, 0, 0, 0);
		
		// Order matters below: doors, players, the escort, enemies and chests each block their
		// grid node before the first hero is picked, so no path computed from here on can walk
		// through an occupied tile.
		int i = 0;
		Vector3 pos = Vector3.zero;
		EntityInfo entityInfo = null;
		
		//Block the nodes of closed doors
		for (i = 0; i < gDoorList.length; i++)
		{
			DynamicInfo door = (DynamicInfo)gDoorList[i];
			pos = door.GetTile().transform.position;
			
			DoorInfo doorInfo = door.gameObject.GetComponent<DoorInfo>();
			if (doorInfo)
			{
				// A door saved as open is opened through its own OpenDoor rather than left alone;
				// only closed doors get their node blocked here.
				if (doorInfo.bOpen)
					doorInfo.OpenDoor(false);
				else
					EnableNodeAtPosition(pos, false, 4, null);
			}
			
			SecretDoorInfo secretDoorInfo = door.gameObject.GetComponent<SecretDoorInfo>();
			if (secretDoorInfo)
			{
				if (secretDoorInfo.bOpen)
					secretDoorInfo.OpenDoor();
				else
					EnableNodeAtPosition(pos, false, 4, null);
			}
		}
		
		//Block the nodes the players stand on
		for (i = 0; i < gPlayerList.length; i++)
		{
			Transform player = (Transform)gPlayerList[i];
			entityInfo = player.GetComponent<EntityInfo>();
			pos = entityInfo.GetTile().transform.position;
			EnableNodeAtPosition(pos, false, 4, entityInfo);
			
			if (gDungeon.bHdVersion)
			{
				Debug.Log("Turning on player lights: " + i);
				Component[] lights = player.GetComponentsInChildren(typeof(Light), true);
				foreach (Component playerLight in lights)
				{
					playerLight.gameObject.active = true;
				}
			}
		}
		
		// The escort is blocked using entityInfo left over from the last hero in the loop above,
		// or null if there are no heroes, not the escort's own info.
		if (gEscort)
		{
			pos = gEscort.position;
			EnableNodeAtPosition(pos, false, 4, entityInfo);
		}
		
		//Block the nodes the enemies stand on
		for (i = 0; i < gEnemyList.length; i++)
		{
			Transform enemy = (Transform)gEnemyList[i];
			entityInfo = enemy.GetComponent<EntityInfo>();
			pos = entityInfo.GetTile().transform.position;
			EnableNodeAtPosition(pos, false, 4, entityInfo);
			
			EnemyBehavior enemyBehavior = enemy.GetComponent<EnemyBehavior>();
			// Enemies check their targets only after every hero node is already blocked, passing
			// the hero list as a built-in Transform array.
			if (enemyBehavior)
				enemyBehavior.CheckEnemyTargets((Transform[])gPlayerList.ToBuiltin(typeof(Transform)), false);
		}
		
		//Block the nodes of chests
		for (i = 0; i < gChestList.length; i++)
		{
			DynamicInfo chest = (DynamicInfo)gChestList[i];
			pos = chest.GetTile().transform.position;
			EnableNodeAtPosition(pos, false, 4, null);
		}
		
		// The start event fires here only on a fresh level with no chapter intro; when the intro
		// is on, the event is left to the intro sequence instead.
		if (eventAtStart && !gameWasLoaded && !bDoChapterIntro)
			myGUI.BeginEvent(eventToTrigger);
		
		bStartOver = true;
		bFirstLoop = true;
		CheckForFreeMove(false);
		RefreshPlayerInfoList();
		
		Transform firstPlayer = null;
		// Takes the first filled portrait slot, not the first entry of gPlayerList, so the
		// starting hero follows slot order. If every slot is empty, nothing is selected.
		for (i = 0; i < gPlayerInfoList.Length; i++)
		{
			firstPlayer = gPlayerInfoList[i] ? gPlayerInfoList[i].transform : null;
			if (firstPlayer)
				break;
		}
		
		if (firstPlayer)
		{
			Debug.Log("DM Start() - Initial transform set entity " + firstPlayer);
			// setEntity runs as a coroutine, so ClearSelection below runs before the coroutine
			// gets past its first yield.
			StartCoroutine(setEntity(firstPlayer, true));
			ClearSelection();
		}
		
		// Cleared last so everything above still sees the launch state.
		bInitialSetup = false;
		Resources.UnloadUnusedAssets();
	}
	
	public virtual void SetTextManager(OverheadTextManager textManager)
	{
		gTextManager = textManager;
	}
	
	public virtual OverheadTextManager GetTextManager()
	{
		return gTextManager;
	}
	
	public virtual void ForceDisplayStats()
	{
		if (gEntity)
		{
			EntityInfo entityInfo = gEntity.GetComponent<EntityInfo>();
			EnemyBehavior enemyBehavior = gEntity.GetComponent<EnemyBehavior>();
			PlayerInfo playerInfo = gEntity.GetComponent<PlayerInfo>();
			
			if (!enemyBehavior || enemyBehavior.bEnemyVisible)
				myGUI.displayCurrentStats(entityInfo, playerInfo);
		}
	}
	
	public virtual void PauseGame(bool pauseGame)
	{
		gPauseGame = pauseGame;
	}
	
	public virtual void PauseDM(bool pauseDM)
	{
		gDMPaused = pauseDM;
	}
	
	public virtual bool GetDMPaused()
	{
		return gDMPaused;
	}
	
	public virtual void FinishIntro()
	{
		gPauseGame = false;
		gDMPaused = false;
		bFirstLoop = false;
		SetBlockInput(false);
	}
	
	public virtual void Update()
	{
		//Queue the chapter intro on the first frame
		if (bFirstLoop && !bEventRunning && bDoChapterIntro)
		{
			gPauseGame = true;
			gDMPaused = true;
			SetBlockInput(true);
			myGUI.UICamera.enabled = true;
			myGUI.BlockInput(true);
			
			Transform cameraTransform = transform.Find("Camera");
			Camera dungeonCamera = cameraTransform.GetComponent<Camera>();
			dungeonCamera.enabled = true;
			
			DungeonBuilder builder = GetComponent<DungeonBuilder>();
			if (builder)
			{
				saveIndex = builder.gSaveIndex;
				AddEventToQueue(combatOnOffText.gameObject, "QueuedIntro", null);
				bFirstLoop = false;
				ClearSelection();
			}
		}
		
		// The queue timer counts down only while it is positive. The next queued event fires on
		// the frame it drops below zero; landing exactly on zero does not fire it.
		if (bQueueTimer && gQueueTimer > 0)
		{
			gQueueTimer -= Time.deltaTime;
			if (gQueueTimer < 0)
				NextEventFromQueue();
		}
		
		//Holding the button speeds the game up
		if (bConsoleControls)
		{
			// Time scale is written every frame, so 2 only lasts while the button is held and
			// drops back to 1 on release. On mouse and keyboard, no speed-up happens during an
			// event.
			if (myGUI.HandleInputCheck("Fire1", true))
				Time.timeScale = 2f;
			else
				Time.timeScale = 1f;
		}
		else
		{
			if ((Input.GetButton("Fire1") || Input.GetKeyDown(KeyCode.JoystickButton0)) && !bEventRunning && !IsEventRunning())
				Time.timeScale = 2f;
			else
				Time.timeScale = 1f;
		}
		
		// The speed-up above still runs while paused. Everything below is skipped during the intro
		// or a pause.
		if (gPauseGame || gDMPaused)
			return;
		
		if (bSightDirty)
		{
			bSightDirty = false;
			CheckEnemySight(true);
		}
		
		EntityInfo entityInfo = null;
		
		//Follow the moving entity or its projectile with the camera
		if (gEntity)
		{
			entityInfo = gEntity.GetComponent<EntityInfo>();
			myGUI.BlockInput(entityInfo.IsMoving() || gBlockInput);
			
			// The camera target keeps its own height and follows only x and z. It tracks the
			// projectile when there is one, and also tracks while a trap is active.
			if (entityInfo.IsMoving() || gActiveTrap != null)
			{
				Vector3 targetPos = new Vector3(gEntity.position.x, gCameraTarget.position.y, gEntity.position.z);
				
				Transform projectile = entityInfo.GetProjectile();
				if (projectile)
					targetPos = new Vector3(projectile.position.x, gCameraTarget.position.y, projectile.position.z);
				
				gCameraTarget.position = targetPos;
			}
		}
		
		//Show the info of whatever is targeted
		if (gOther || gCursorTarget)
		{
			// gOther wins over the cursor target when both are set.
			Transform target = (gOther != null) ? gOther : gCursorTarget;
			
			entityInfo = target.GetComponent<EntityInfo>();
			DoorInfo doorInfo = target.GetComponent<DoorInfo>();
			TrapInfo trapInfo = target.GetComponent<TrapInfo>();
			InteractiveStaticInfo interactiveInfo = target.GetComponent<InteractiveStaticInfo>();
			DestructableInfo destructableInfo = target.GetComponent<DestructableInfo>();
			
			if (entityInfo)
			{
				// A target at zero health or below is dropped from both target fields, so it stops
				// showing on later frames too.
				if (entityInfo.getHealth() > 0)
				{
					string entityName = entityInfo.stats.entityNameID > -1
						? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.NAMES, entityInfo.stats.entityNameID)
						: entityInfo.stats.entityName;
					
					myGUI.displayTargetStats(entityInfo.stats, entityName, entityInfo.getHealth(), entityInfo.getHealthMax(), entityInfo.GetCurrentShieldAmount(), entityInfo.GetCurrentStatus());
					myGUI.setTargetEnabled(true);
				}
				else
				{
					gOther = null;
					gCursorTarget = null;
					myGUI.setTargetEnabled(false);
				}
			}
			else if (doorInfo)
			{
				string doorName = doorInfo.objectNameID > -1
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.NAMES, doorInfo.objectNameID)
					: doorInfo.objectName;
				
				// A keyID of 0 means the door takes no key, so it always gets the second hint
				// text.
				if (doorInfo.keyID != 0 && myGUI.gInventory.HasDoorKey(doorInfo.keyID) == null)
					myGUI.displayStaticTarget(doorName, doorInfo.portraitIndex, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 240));
				else
					myGUI.displayStaticTarget(doorName, doorInfo.portraitIndex, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 241));
				
				myGUI.setTargetEnabled(true);
			}
			else if (trapInfo)
			{
				string trapName = trapInfo.objectNameID > -1
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.NAMES, trapInfo.objectNameID)
					: trapInfo.objectName;
				
				myGUI.displayStaticTarget(trapName, trapInfo.portraitIndex, string.Empty);
				myGUI.setTargetEnabled(true);
			}
			else if (interactiveInfo)
			{
				string interactiveName = interactiveInfo.objectNameID > -1
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.NAMES, interactiveInfo.objectNameID)
					: interactiveInfo.objectName;
				// The hint depends on whether the target came from gOther or only from the cursor.
				string hint = gOther
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 242)
					: DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 243);
				
				myGUI.displayStaticTarget(interactiveName, interactiveInfo.portraitIndex, hint);
				myGUI.setTargetEnabled(true);
			}
			else if (destructableInfo)
			{
				string destructableName = destructableInfo.objectNameID > -1
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.NAMES, destructableInfo.objectNameID)
					: destructableInfo.objectName;
				string hint = gOther
					? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 244)
					: DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 243);
				
				myGUI.displayStaticTarget(destructableName, destructableInfo.portraitIndex, hint);
				myGUI.setTargetEnabled(true);
			}
			else
			{
				myGUI.setTargetEnabled(false);
			}
		}
		else
		{
			myGUI.setTargetEnabled(false);
		}
		
		// Counts real play time since the scene started, not scaled time. After 600 seconds the
		// flag latches true and counting stops.
		if (!bPlayAdColony)
		{
			fAdColonyTimePassed += Time.deltaTime;
			if (fAdColonyTimePassed > 600f)
				bPlayAdColony = true;
		}
	}
	
	public virtual void LateUpdate()
	{
	}
	
	/// <summary>
	/// Checks only the current gEntity, so this is false when nothing is selected.
	/// </summary>
	public virtual bool IsPlayerMoving()
	{
		if (gEntity)
		{
			EntityInfo entityInfo = gEntity.GetComponent<EntityInfo>();
			if (entityInfo.IsMoving())
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Looks up children by name and GameObject.Find("CombatOnOff"). A missing object leaves a null
	/// that fails later, or throws straight away for combatOnOff or gCamera.
	/// </summary>
	public virtual void GetObjectReferences()
	{
		PathLayer = transform.Find("Path");
		CacheLayer = transform.Find("TileCache");
		IndicatorLayer = transform.Find("Indicator");
		AoELayer = transform.Find("AreaOfEffect");
		gCameraTarget = transform.Find("CameraTarget");
		myGUI = GetComponent<DungeonGUI>();
		cameraScript = gCamera.GetComponent<DungeonCamera>();
		
		GameObject combatOnOff = GameObject.Find("CombatOnOff");
		combatOnOffText = combatOnOff.GetComponent<CombatOnOffScript>();
		
		gTileLayer = transform.Find("Floor");
		gWallLayer = transform.Find("Walls");
	}
	
	/// <summary>
	/// All four slots are cleared first, so a hero that has gone from gPlayerList also leaves its
	/// slot.
	/// </summary>
	public virtual void RefreshPlayerInfoList()
	{
		int i = 0;
		
		for (i = 0; i < gPlayerInfoList.Length; i++)
			gPlayerInfoList[i] = null;
		
		//Sort the players into their portrait slots
		for (i = 0; i < gPlayerList.length; i++)
		{
			Transform player = gPlayerList[i] as Transform;
			if (!player)
				continue;
			
			EntityInfo entityInfo = player.GetComponent<EntityInfo>();
			if (!entityInfo)
				continue;
			
			// Slot order is not portrait order: portrait 2 goes to slot 0, 3 to 1, 1 to 2 and 0 to
			// 3. Any other portraitIndex is left out. Two heroes with the same portrait share one
			// slot, and the later one wins.
			switch (entityInfo.stats.portraitIndex)
			{
				case 0: gPlayerInfoList[3] = entityInfo; break;
				case 1: gPlayerInfoList[2] = entityInfo; break;
				case 2: gPlayerInfoList[0] = entityInfo; break;
				case 3: gPlayerInfoList[1] = entityInfo; break;
			}
		}
	}

}
