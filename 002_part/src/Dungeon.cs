/*
 * Sets up a dungeon scene in Unity and serves its tile grid. On Awake it gets the DungeonMaster
 * and sizes its per-tile save arrays, then restores game state from ES2 save files or from
 * PlayerPrefs carried over from the previous level. It also links the children of the layer
 * transforms to the DungeonMaster, detects platform and controller, and respawns saved gold
 * rewards. Floor and wall scripts sit in flat arrays sized width times height, filled by
 * RegisterTile and RegisterWall and read by the lookup and visibility methods.
 * SaveBetweenLevelData writes player and inventory data that LoadBetweenLevelData reads when the
 * next scene loads with the Transition load type.
 */
using UnityEngine;

[System.Serializable]

public class Dungeon : MonoBehaviour
{
	/// <summary>
	/// Screen width divided by height, set near the end of Awake; being static, it is shared by
	/// every Dungeon and readable without an instance.
	/// </summary>
	public static float aspectRatio;

	// Hdr or Normal Version
	public bool bHdVersion = false;
	/// <summary>
	/// When set, LoadEasySaveGame returns before unlocking levels, writing SaveLevel or
	/// broadcasting the initial EasySave.
	/// </summary>
	public bool bChallenge = false;

	// Tile Prefabs	
	public GameObject[] tileObjects;
	public GameObject[] wallObjects;
	public GameObject[] playerObjects;
	public GameObject[] enemyObjects;
	public GameObject[] staticObjects;
	public GameObject[] staticWallObjects;
	public GameObject[] doorObjects;
	public GameObject[] destructableObjects;
	public GameObject[] chestObjects;
	public GameObject[] trapObjects;
	public GameObject[] ambientObjects;
	public GameObject[] trophyObjects;

	public GameObject triggerObject;
	public GameObject blockerObject;
	public GameObject rewardObject;
	public GameObject waterObject;
	public GameObject borderObject;

	// Map Storage
	[HideInInspector]public int gDungeonWidth;
	[HideInInspector]public int gDungeonHeight;
	/// <summary>
	/// Width times height. The flat grid arrays below hold this many entries, and positionViewable
	/// refuses to run when the data arrays are shorter.
	/// </summary>
	[HideInInspector]public int totalTiles;
	
	/// <summary>
	/// Flat grids of per-tile scripts. RegisterTile, RegisterWall and GetWallInfo index them as y
	/// times width plus x, while GetTileInfo and positionViewable use x times width plus y.
	/// </summary>
	[HideInInspector]public TileInfo[] floorScripts;
	[HideInInspector]public WallInfo[] wallScripts;

	/// <summary>
	/// Raw per-tile data; positionViewable treats a wall value above zero as a viewable cell even
	/// when no script is registered there.
	/// </summary>
	[HideInInspector]public int[] gFloorData;
	[HideInInspector]public int[] gWallData;
	
	/// <summary>
	/// Scene layers found by child name in Awake: 0 Floor, 1 Static, 2 Dynamic, 3 Walls, 4 Chests,
	/// 5 Traps, 6 Triggers. linkObjects compares its argument against entries 2 and 4 to choose how
	/// children are registered.
	/// </summary>
	protected Transform[] levelLayer = new Transform[7];

	/// <summary>
	/// Assigned in InitItems; most other methods dereference it, so InitItems has to run first.
	/// </summary>
	protected DungeonMaster gDM;
	
	// Sound
	public AudioClip[] levelMusic;
	protected AudioSource gMusic;
	/// <summary>
	/// Index last set by PlayMusic; while it is nonzero, Update restarts track 0 whenever a clip
	/// ends.
	/// </summary>
	private int gMusicIndex;

	public bool LoadData=true;

	public bool bInitialized;


	// Score
	[HideInInspector]public PlayerPrefsScript playerPrefsScript;

	/// <summary>
	/// Names of tiles that had gold, read from the save in LoadEasySaveGame and consumed by
	/// SpawnGoldRewardsFromSave at the end of Awake.
	/// </summary>
	private UnityScript.Lang.Array sSpawnedRewards = new UnityScript.Lang.Array();

	protected SaveMessage saveMessage;
	protected ACDungeon acDungeon;

	/// <summary>
	/// Order matters here: InitItems must run before gDM is touched, the save is loaded before
	/// objects are linked, and the gold respawn needs the reward list that loading fills.
	/// </summary>
	public virtual void Awake ()
	{
		Debug.Log("Dungeon - width = "+gDungeonWidth+", height = "+gDungeonHeight+" floorScripts.length = "+floorScripts.Length);
		Resources.UnloadUnusedAssets();

		// Saved preferences are read before anything below queries PlayerPrefsScript.
		PlayerPrefsScript.LoadPlayerPrefs();
		PlayerPrefsScript.bQuitToMain = false;
		// Writes 0, persisting the flag cleared on the line above.
		PlayerPrefs.SetInt("QuitToMain", false ? 1 : 0);
		InitItems();

		// Recommended to not push past 60
		Application.targetFrameRate = 60;

		gDM.bUseAltPathing = false;
		
		// Find Levels
		levelLayer[0] = this.transform.Find("Floor");
		levelLayer[1] = this.transform.Find("Static");
		levelLayer[2] = this.transform.Find("Dynamic");
		levelLayer[3] = this.transform.Find("Walls");
		levelLayer[4] = this.transform.Find("Chests");
		levelLayer[5] = this.transform.Find("Traps");
		levelLayer[6] = this.transform.Find("Triggers");

		// Find Camera
		Camera cam = this.transform.Find("Camera").camera;
		Debug.Log("MainCamera: " + Camera.main);

		//Find and play the background music.
		if (levelMusic.Length > 0)
		{
			GameObject musicSource = GameObject.Find("BG Music");
			if (musicSource)
			{
				gMusic = musicSource.GetComponent(typeof(AudioSource)) as AudioSource;
				if (gMusic)
				{
					gMusic.clip = levelMusic[0];
					gMusic.Play();
					// The first clip starts at volume zero; Update swaps in a new clip once
					// playback stops.
					gMusic.audio.volume = 0;
				}
			}
		}
			// Runs while gLoadType still holds the value set by the previous scene; the next line
			// then resets it to Initial.
			LoadEasySaveGame();
			PlayerPrefsScript.SetLoadType(DungeonLoadType.Initial);
			PlayerPrefsScript.SetBool("bBlobShadows", true);
			// Dynamic is linked last, after static objects, chests, traps and triggers. Walls and
			// doors are then collected into the DungeonMaster's hidden-wall and hidden-door
			// arrays.
			linkObjects(levelLayer[1]);
			linkObjects(levelLayer[4]);
			linkObjects(levelLayer[5]);
			linkObjects(levelLayer[6]);
			linkObjects(levelLayer[2]);
			CreateWallArray(levelLayer[3]);
			CreateDoorArray(levelLayer[2]);
			
			// Set PCControls
			PlayerPrefsScript.SetBool("PCControls", false);

			Debug.LogWarning("platform: " + Application.platform);
			Debug.LogWarning("System Device: " + SystemInfo.deviceModel);
			Debug.LogWarning("System Device Name: " + SystemInfo.deviceName);
			Debug.LogWarning("Graphics Device ID: " + SystemInfo.graphicsDeviceID);
			Debug.LogWarning("Graphics Device Name: " + SystemInfo.graphicsDeviceName);
			string[] joystick_names = Input.GetJoystickNames();
			for (int i=0; i<joystick_names.Length; i++)
				Debug.LogWarning("Joystick Found: " + joystick_names[i]);

			string joystick_sample;
			//Controller type
			if (Input.GetJoystickNames().Length > 0)
			{
				joystick_sample = Input.GetJoystickNames()[0];
				if (joystick_sample.Contains("Sony"))
				{
					Debug.LogWarning("Setting Joystick to SONY");
					gDM.controllerType = ControllerTypes.Sony;
				}
				else if (joystick_sample.Contains("OUYA"))
				{
					Debug.LogWarning("Setting Joystick to OUYA");
					gDM.controllerType = ControllerTypes.OUYA;
				}
				else if (joystick_sample.Contains("NVIDIA"))
				{
					Debug.LogWarning("Setting Joystick to NVIDIA");
					gDM.controllerType = ControllerTypes.NVIDIA;
				}
				else
				{
					Debug.LogWarning("Setting Joystick to DEFAULT (Nvidia Mappings)");
					gDM.controllerType = ControllerTypes.NVIDIA;
				}
			}
			//Device Type
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					gDM.deviceType = DeviceTypes.PC;
					PlayerPrefsScript.PCControls = true;
					PlayerPrefsScript.SetBool("PCControls", true);
					break;
				case	RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.WindowsWebPlayer:
					gDM.deviceType = DeviceTypes.Web;
					PlayerPrefsScript.PCControls = true;
					PlayerPrefsScript.SetBool("PCControls", true);
					break;
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					Debug.Log("Setting deviceType to Mac");
					gDM.deviceType = DeviceTypes.Mac;
					PlayerPrefsScript.PCControls = true;
					PlayerPrefsScript.SetBool("PCControls", true);
					break;
				case	RuntimePlatform.IPhonePlayer:
					Debug.Log("Setting deviceType to iOS");
					gDM.deviceType = DeviceTypes.iOS;
					PlayerPrefsScript.PCControls = false;
					PlayerPrefsScript.SetBool("PCControls", false);
					break;
				case RuntimePlatform.Android:
					Debug.Log("Setting deviceType to Android");
					gDM.deviceType = DeviceTypes.Android;
					PlayerPrefsScript.PCControls = false;
					PlayerPrefsScript.SetBool("PCControls", false);
					// By C# precedence this reads as (first model string and second model string)
					// or third model string, so the third string alone enables console controls.
					if (SystemInfo.deviceModel.Contains("Sony Ericsson") && SystemInfo.deviceModel.Contains("R800")
					|| SystemInfo.deviceModel.Contains("Z1i"))
					{
						gDM.bConsoleControls = true;
					}
					break;
				case RuntimePlatform.BB10Player:
					Debug.Log("Setting deviceType to Blackberry");
					gDM.deviceType = DeviceTypes.BlackBerry;
					PlayerPrefsScript.PCControls = false;
					PlayerPrefsScript.SetBool("PCControls", false);
					break;
			}
			
			// Quality level 5 is used only when the device model contains the checked string;
			// every other device gets level 2.
			if (SystemInfo.deviceModel.Contains("SHIELD"))
				QualitySettings.SetQualityLevel(5, true);
			else QualitySettings.SetQualityLevel(2, true);
			
			// Dividing by a float avoids integer division: a 1920 by 1080 screen gives about 1.78
			// instead of 1.
			float h = Screen.height;
			aspectRatio = Screen.width / h;
		
		// The reward tile names were collected while LoadEasySaveGame read the save.
		SpawnGoldRewardsFromSave();
	}

	/// <summary>
	/// Chooses a restore path from gLoadType and from which files exist. Reload uses the
	/// per-dungeon DTSQ file. LoadAutoSave, or a missing DTSQ file, uses AutoEasySave; otherwise
	/// UserEasySave is used. Transition and Initial load types then copy carried-over data or load
	/// the inventory, and write a fresh autosave.
	/// </summary>
	public virtual void LoadEasySaveGame()
	{
	DungeonBuilder db = GetComponent(typeof(DungeonBuilder)) as DungeonBuilder;
	GameObject invObj = GameObject.Find("Inventory");
	DungeonInventory di=null;
	int dungeonIndex = db.gSaveIndex;
	// Only the level recorded in SaveLevel is restored from disk; any other dungeon starts fresh
	// unless data is carried over further down.
	bool bCurrentLevel = PlayerPrefs.GetInt("SaveLevel") == dungeonIndex;
	int autoSaveIndex = 0;
	int userSaveIndex = 1;
	int roamingSaveIndex = 2;
	// Default message, replaced when a save is restored; whichever value it ends with is what the
	// later inventory broadcast receives.
	SaveMessage loadMessage = new SaveMessage(autoSaveIndex, dungeonIndex);
	
	gDM.gameWasLoaded = false;

	if (invObj)
	di = invObj.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
		Debug.Log("Loading Game... " + PlayerPrefsScript.gLoadType + ", " + LoadData);
		// Transition loads skip disk restores and take their data from PlayerPrefs in
		// LoadBetweenLevelData.
		if (LoadData
		 && PlayerPrefsScript.gLoadType != DungeonLoadType.Transition
		)
		{
			if (bCurrentLevel)
			{
				Debug.Log("Dungeon.awake - " + PlayerPrefsScript.gLoadType);
				if (PlayerPrefsScript.gLoadType == DungeonLoadType.Reload)
				{
					Debug.Log("Reloading Level " + autoSaveIndex);
					// Reload needs a dungeon index above 1 and an existing DTSQ file; otherwise
					// nothing is restored on this path.
					if (dungeonIndex>1
					&& ES2.Exists("DTSQ_"+dungeonIndex+".txt"))
					{
						gDM.gameWasLoaded = true;
						gDM.iGameWasLoaded = 0; //autosave
						loadMessage = new SaveMessage(autoSaveIndex, dungeonIndex);
						gameObject.BroadcastMessage("EasyLoad", loadMessage);
						gDM.LoadFromDisabledList(loadMessage);
					}
				}
				else
				{
					//if the file success didn't write, the dungeon needs to load from collapse save.
					if (PlayerPrefsScript.gLoadType == DungeonLoadType.LoadAutoSave
					|| !ES2.Exists("DTSQ_"+dungeonIndex+".txt")
						)
					{
						if(ES2.Exists("AutoEasySave.txt"))
						{
							PlayerPrefsScript.gLoadType = DungeonLoadType.LoadGame;
							Debug.Log("Loading Auto Save!" + PlayerPrefs.GetInt("SaveLevel"));
							gDM.gameWasLoaded = true;
							gDM.iGameWasLoaded = 2; //autosave
							// This path sends slot 1 (userSaveIndex) while iGameWasLoaded is set
							// to 2; the user-save path below sends slot 2.
							loadMessage = new SaveMessage(userSaveIndex, dungeonIndex);
							gameObject.BroadcastMessage("EasyLoad", loadMessage);
							gDM.LoadFromDisabledList(loadMessage);
				
							// Each dead-list entry is a category prefix followed by an object
							// name, and the prefix picks the scene path and the action. For
							// example, ChestA fails the Entity test, is too short for Reanimator,
							// passes Chest, and Dungeon/Chests/A is deactivated.
							if (ES2.Exists("AutoEasySave.txt?tag=sDeadListCount"))
							{
								string s = null;
								GameObject obj = null;
								EntityInfo ent = null;
								SecretDoorInfo sec = null;
								TriggerInfo triggerInfo = null;
		
								int deadListCount = ES2.Load<int>("AutoEasySave.txt?tag=sDeadListCount");
								for (int i = 0; i < deadListCount; i ++)
								{
									s = ES2.Load<string>("AutoEasySave.txt?tag=sDeadList" + i);
									// Every entry goes back onto sDeadList, even one whose prefix
									// matches no case or whose object is not found.
									gDM.sDeadList.Push(s);
									
									//determine which list we found it on.
									if (s.Length>5 && s.Substring(0,6) == "Entity")
									{
										s = s.Substring(6);
										obj = GameObject.Find("Dungeon/Dynamic/" + s);
										if (obj) //entity
										{
											ent = obj.GetComponent(typeof(EntityInfo)) as EntityInfo;
											if (ent)
												ent.curHealth = 0;
				
											obj.SetActive(false);
										}
									}
									else if (s.Length>9 && s.Substring(0,10) == "Reanimator")
									{
										// Reanimator entries are looked up under a root object
										// named Reanimator, not under Dungeon.
										s = s.Substring(10);
										obj = GameObject.Find("Reanimator/" + s);
										if (obj) //entity
										{
											ent = obj.GetComponent(typeof(EntityInfo)) as EntityInfo;
											if (ent)
												ent.curHealth = 0;
				
											obj.SetActive(false);
										}
									}
									else if (s.Length>4 && s.Substring(0,5) == "Chest")
									{
										s = s.Substring(5);
											obj = GameObject.Find("Dungeon/Chests/" + s);
											if (obj) //chest
											{
												obj.SetActive(false);
											}
									}
									else if (s.Length>9 && s.Substring(0,10) == "SecretDoor")
									{
										s = s.Substring(10);
										obj = GameObject.Find("Dungeon/Dynamic/" + s);
										if (obj) //secret door
										{
											sec = obj.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo;
											// Secret doors stay active and are opened rather than
											// hidden.
											if (sec)
												sec.OpenDoor();
										}
									}
									else if (s.Length>6 && s.Substring(0,7) == "Trigger")
									{
										s = s.Substring(7);
										obj = GameObject.Find("Dungeon/Triggers/" + s);
										if (obj) //trigger
										{
											triggerInfo = obj.GetComponent(typeof(TriggerInfo)) as TriggerInfo;
											// The trigger is replayed through LoadTriggeredTrigger
											// and left active on this path.
											if (triggerInfo)
												triggerInfo.LoadTriggeredTrigger(loadMessage);
										}
									}
									else if (s.Length>11 && s.Substring(0,12) == "Destructable")
									{
										s = s.Substring(12);
										obj = GameObject.Find("Dungeon/Dynamic/" + s);
										if (obj) //destructable
										{
											obj.SetActive(false);
										}
									}
									else if (s.Length>3 && s.Substring(0,4) == "Trap")
									{
										s = s.Substring(4);
										obj = GameObject.Find("Dungeon/Traps/" + s);
										if (obj) //trap
										{
											obj.SetActive(false);
										}
									}
								}
							}

							// Inventory lists come from PlayerPrefs, not from the ES2 file.
							di.gInventoryIDList = PlayerPrefsX.GetIntArray("AutoInventoryIDList");
							di.gInventoryCountList = PlayerPrefsX.GetIntArray("AutoInventoryCountList");
	
							int goldRewardCount = 0;
				
							if (ES2.Exists("AutoEasySave.txt?tag=GoldRewardCount"))
							{
								goldRewardCount = ES2.Load<int>("AutoEasySave.txt?tag=GoldRewardCount");
								for (int i = 0; i < goldRewardCount; i ++)
								{
									// Each GoldReward tag holds one tile name, respawned later by
									// SpawnGoldRewardsFromSave.
									sSpawnedRewards.Push(ES2.Load<string>("AutoEasySave.txt?tag=GoldReward" + i));
								}
							}

							// These separately found objects receive the same EasyLoad message
							// that was broadcast to the dungeon.
							GameObject goblinPoolObj = GameObject.Find("GoblinPool");
							if (goblinPoolObj)
								goblinPoolObj.BroadcastMessage("EasyLoad", loadMessage);

							GameObject reanimatorObj = GameObject.Find("Reanimator");
							if (reanimatorObj)
								reanimatorObj.BroadcastMessage("EasyLoad", loadMessage);
							
							GameObject phylacteryObj = GameObject.Find("Phylactery");
							if (phylacteryObj)
								phylacteryObj.BroadcastMessage("EasyLoad", loadMessage);
							
							GameObject cagesObj = GameObject.Find("Cages");
							if (cagesObj)
								cagesObj.BroadcastMessage("EasyLoad", loadMessage);
							
							if (acDungeon)
								acDungeon.LoadGhostsnStuff(loadMessage);
						}
					}
					else if (ES2.Exists("UserEasySave.txt"))
					{
						Debug.LogWarning("Loading User Save!" + PlayerPrefs.GetInt("SaveLevel"));
						PlayerPrefsScript.gLoadType = DungeonLoadType.LoadGame;
						gDM.gameWasLoaded = true;
						gDM.iGameWasLoaded = 1; //usersave
						// The user save restores from slot 2 (roamingSaveIndex).
						loadMessage = new SaveMessage(roamingSaveIndex, dungeonIndex);
						gameObject.BroadcastMessage("EasyLoad", loadMessage);
						gDM.LoadFromDisabledList(loadMessage);

						// Same prefix dispatch as the auto-save path.
						if (ES2.Exists("UserEasySave.txt?tag=sDeadListCount"))
						{
							string s = null;
							GameObject obj = null;
							EntityInfo ent = null;
							SecretDoorInfo sec = null;
							TriggerInfo triggerInfo = null;
						
							int deadListCount = ES2.Load<int>("UserEasySave.txt?tag=sDeadListCount");
							for (int i = 0; i < deadListCount; i ++)
							{
								s = ES2.Load<string>("UserEasySave.txt?tag=sDeadList" + i);
								gDM.sDeadList.Push(s);

								//determine which list we found it on.
								if (s.Length>5 && s.Substring(0,6) == "Entity")
								{
									s = s.Substring(6);
									obj = GameObject.Find("Dungeon/Dynamic/" + s);
									if (obj) //entity
									{
										ent = obj.GetComponent(typeof(EntityInfo)) as EntityInfo;
										if (ent)
											ent.curHealth = 0;

										obj.SetActive(false);
									}
								}
								else if (s.Length>9 && s.Substring(0,10) == "Reanimator")
								{
									s = s.Substring(10);
									obj = GameObject.Find("Reanimator/" + s);
									if (obj) //entity
									{
										ent = obj.GetComponent(typeof(EntityInfo)) as EntityInfo;
										if (ent)
											ent.curHealth = 0;

										obj.SetActive(false);
									}
								}
								else if (s.Length>4 && s.Substring(0,5) == "Chest")
								{
									s = s.Substring(5);
										obj = GameObject.Find("Dungeon/Chests/" + s);
										if (obj) //chest
										{
											obj.SetActive(false);
										}
								}
								else if (s.Length>9 && s.Substring(0,10) == "SecretDoor")
								{
									s = s.Substring(10);
									obj = GameObject.Find("Dungeon/Dynamic/" + s);
									if (obj) //secret door
									{
										sec = obj.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo;
										if (sec)
											sec.OpenDoor();
									}
								}
								else if (s.Length>6 && s.Substring(0,7) == "Trigger")
								{
									s = s.Substring(7);
									obj = GameObject.Find("Dungeon/Triggers/" + s);
									if (obj) //trigger
									{
										triggerInfo = obj.GetComponent(typeof(TriggerInfo)) as TriggerInfo;
										if (triggerInfo)
											triggerInfo.LoadTriggeredTrigger(loadMessage);

										// Unlike the auto-save path, the replayed trigger is also
										// deactivated here.
										obj.SetActive(false);
									}
								}
								else if (s.Length>11 && s.Substring(0,12) == "Destructable")
								{
									s = s.Substring(12);
									obj = GameObject.Find("Dungeon/Dynamic/" + s);
									if (obj) //destructable
									{
										obj.SetActive(false);
									}
								}
								else if (s.Length>3 && s.Substring(0,4) == "Trap")
								{
									s = s.Substring(4);
									obj = GameObject.Find("Dungeon/Traps/" + s);
									if (obj) //trap
									{
										obj.SetActive(false);
									}
								}
							}
						}

						di.gInventoryIDList = PlayerPrefsX.GetIntArray("UserInventoryIDList");
						di.gInventoryCountList = PlayerPrefsX.GetIntArray("UserInventoryCountList");

						//Undoing the variable setting causes problems for things that destroy themselves.
						//Doing this to reshInitialize the deactivate list.
						if (ES2.Exists("UserEasySave.txt?tag=sDeactivatedThisTurnList"))
						{
							string[] stringArray;
							// LoadArray returns the whole list stored under one tag, unlike the
							// counted GoldReward entries.
							stringArray = ES2.LoadArray<string>("UserEasySave.txt?tag=sDeactivatedThisTurnList");
							for (int i = 0; i < stringArray.Length; i ++)
							{
								Debug.Log("From UserLoad, Pushing: " + stringArray[i] + " to deactivated list");
								gDM.sDeactivatedThisTurnList.Push(stringArray[i]);
							}
						}

						int goldRewardCount = 0;
			
						if (ES2.Exists("UserEasySave.txt?tag=GoldRewardCount"))
						{
							goldRewardCount = ES2.Load<int>("UserEasySave.txt?tag=GoldRewardCount");
							for (int i = 0; i < goldRewardCount; i ++)
							{	
								Debug.Log("There was gold spawned at: " + ES2.Load<string>("UserEasySave.txt?tag=GoldReward" + i));
								sSpawnedRewards.Push(ES2.Load<string>("UserEasySave.txt?tag=GoldReward" + i));
							}
						}
						
						GameObject goblinPoolObj = GameObject.Find("GoblinPool");
						if (goblinPoolObj)
							goblinPoolObj.BroadcastMessage("EasyLoad", loadMessage);

						GameObject reanimatorObj = GameObject.Find("Reanimator");
						if (reanimatorObj)
							reanimatorObj.BroadcastMessage("EasyLoad", loadMessage);
						
						GameObject phylacteryObj = GameObject.Find("Phylactery");
						if (phylacteryObj)
							phylacteryObj.BroadcastMessage("EasyLoad", loadMessage);
						
						GameObject cagesObj = GameObject.Find("Cages");
						if (cagesObj)
							cagesObj.BroadcastMessage("EasyLoad", loadMessage);
						
						Debug.Log("acDungeon: " + acDungeon);
						if (acDungeon)
							acDungeon.LoadGhostsnStuff(loadMessage);
					}	
				
				}
			}
			
			// Runs for every non-Transition load with LoadData set, so after a restore it follows
			// the calls already made inside the branches.
			if (acDungeon)
				acDungeon.LoadGhostsnStuff(loadMessage);
		}

		/// LOAD FROM PREVIOUS LEVEL /////////////////////////////
		Debug.Log("Checking if initial save...");
		// Both load types end by writing a new autosave, unless bChallenge is set. A Reload or
		// LoadGame type skips this block.
		if (PlayerPrefsScript.gLoadType == DungeonLoadType.Transition
		 || PlayerPrefsScript.gLoadType == DungeonLoadType.Initial)
		{
			Debug.LogWarning("Creating initial save data.");
			if (PlayerPrefsScript.gLoadType == DungeonLoadType.Transition)
			{
				Debug.Log("Transfer load");
				// Copies the player gear, XP, inventory and gold that SaveBetweenLevelData stored
				// in the previous scene.
				LoadBetweenLevelData();
			}
			else if (di)
			{
				di.BroadcastMessage("EasyLoad", loadMessage);
				
				//Reset gGold since findinventoryid was called before load, and was not overridden after the gold save.
				di.gGoldAmount = PlayerPrefs.GetInt("GoldAmount");
			}
			
			// Challenge dungeons are never saved.
			if (bChallenge)
				return;

			//If LastLevel less than current level index, unlock next.
			int lastLevel = PlayerPrefs.GetInt("LastLevelUnlocked");
			// This only ever raises the unlock value; replaying a lower dungeon never lowers it.
			if (lastLevel < dungeonIndex)
			{
				PlayerPrefs.SetInt("LastLevelUnlocked", dungeonIndex);
			}

			Debug.LogWarning("Creating Initial Save!");
			// SaveLevel is set to this index before the broadcast, so a later load of this scene
			// takes the bCurrentLevel path.
			PlayerPrefs.SetInt("SaveLevel", dungeonIndex);
			gameObject.BroadcastMessage("EasySave", new SaveMessage(autoSaveIndex, dungeonIndex));
		}   

		//save
		if (dungeonIndex > PlayerPrefs.GetInt("SaveLevel") && !bChallenge)
			PlayerPrefs.SetInt("SaveLevel", dungeonIndex);
	}
	
	/// <summary>
	/// Replaces the track only once playback has stopped, either within the last second of the clip
	/// or at time zero.
	/// </summary>
	public virtual void Update()
	{	
		//play music
		if (gMusic)
		if (!gMusic.isPlaying)
		{
			if (gMusic.time > gMusic.clip.length - 1 || gMusic.time == 0)
			{
				// Random.Range with int arguments excludes the upper bound, so with three clips
				// the track is 0, 1 or 2. A nonzero gMusicIndex forces track 0.
				int track = Random.Range(0,levelMusic.Length);
				if (gMusicIndex != 0)
					track = 0;

				Debug.Log("Playing new track: " + track);
				gMusic.clip = levelMusic[track];
				gMusic.time = 0;
				gMusic.Play();
			}
		}
	}

	/// <summary>
	/// Resets the grid size and replaces all four per-tile arrays, which drops every registered
	/// script; for example, 20 by 15 gives 300 entries each.
	/// </summary>
	public virtual void AllocateArrays(int width, int height)
	{
		gDungeonWidth = width;
		gDungeonHeight = height;
		totalTiles = width * height;

		floorScripts = new TileInfo[totalTiles];
		wallScripts = new WallInfo[totalTiles];
		gFloorData = new int[totalTiles];
		gWallData = new int[totalTiles];
	}

	/// <summary>
	/// Guarded by bInitialized, so repeat calls do nothing. The DungeonMaster's save arrays get one
	/// slot per tile from the serialized width and height.
	/// </summary>
	public virtual void InitItems()
	{
		if (!bInitialized)
		{
			totalTiles = gDungeonWidth * gDungeonHeight;
			
			gDM = GetComponent(typeof(DungeonMaster)) as DungeonMaster;
			// The DungeonMaster gathers its references before its save arrays are sized.
			gDM.GetObjectReferences();
			
			gDM.gFogVisibilitySave = new bool[totalTiles];
			gDM.gRewardSave = new int[totalTiles];
			gDM.gWaterLevelSave = new bool[totalTiles];

			bInitialized=true;
		}
		
	}
	
	/// <summary>
	/// Inactive walls are included. Each wall's list position becomes its hidden-wall index, and
	/// its grid index is stored at that same position; a wall at (3,2) in a 20-wide grid stores 43.
	/// </summary>
	public virtual void CreateWallArray(Transform parentLayer)
	{
		int index = 0;

		Component[] tWallInfoList = parentLayer.GetComponentsInChildren(typeof(WallInfo), true);
		int hiddenWallCount = tWallInfoList.Length;

		// Entries in gHiddenWallsList start as false.
		gDM.gHiddenWallsList = new bool[hiddenWallCount];
		gDM.gHiddenWallIndexes = new int[hiddenWallCount];

		foreach (WallInfo wallInfo in tWallInfoList)
		{
			Vector2 wallPos = wallInfo.getPosition();
			gDM.gHiddenWallIndexes[index] = (int)(wallPos.y * gDungeonWidth + wallPos.x);
			((WallInfo)tWallInfoList[index]).SetHiddenWallIndex(index);

			// Lights under each wall are switched off.
			Component[] lights = tWallInfoList[index].GetComponentsInChildren(typeof(Light));
			foreach (Light light in lights)
			{
				GameObject lightObject = light.gameObject;
				lightObject.active = false;
			}

			index++;
		}
	}

	/// <summary>
	/// Collects every DoorInfo under the layer, inactive ones included, in hierarchy order.
	/// </summary>
	public virtual void CreateDoorArray(Transform parentLayer)
	{
		int index = 0;

		Component[] tDoorInfoList = parentLayer.GetComponentsInChildren(typeof(DoorInfo), true);
		int hiddenDoorCount = tDoorInfoList.Length;
		
		gDM.gHiddenDoorList = new DoorInfo[hiddenDoorCount];

		foreach (DoorInfo doorInfo in tDoorInfoList)
		{
			gDM.gHiddenDoorList[index] = doorInfo;
			index ++;
		}
	}

	/// <summary>
	/// Two passes: the first counts pillars flagged bHideWhenBlocking so the array has the exact
	/// size, and the second fills it in the same order.
	/// </summary>
	public virtual void CreatePillarArray(Transform parentLayer)
	{
		int index = 0;

		Component[] tStaticInfoList = parentLayer.GetComponentsInChildren(typeof(StaticInfo), true);
		int visiblePillarCount = 0;
		
		foreach (StaticInfo staticInfo in tStaticInfoList)
		{
			if (staticInfo.bHideWhenBlocking)
				visiblePillarCount ++;
		}

		gDM.gPillarList = new StaticInfo[visiblePillarCount];

		foreach (StaticInfo staticInfo in tStaticInfoList)
		{
			if (staticInfo.bHideWhenBlocking)
			{
				gDM.gPillarList[index] = staticInfo;
				index ++;
			}
		}
	}

	/// <summary>
	/// Iterates only direct children. Inactive children are linked to the DungeonMaster but keep no
	/// position and are never registered; an active child without ObjectInfo is logged and then
	/// skipped.
	/// </summary>
	public virtual void linkObjects(Transform parentLayer)
	{
		ObjectInfo objectInfo;
		foreach(Transform tileObj in parentLayer)
		{
			objectInfo = tileObj.GetComponent(typeof(ObjectInfo)) as ObjectInfo;
			if (!tileObj.gameObject.activeSelf)
			{
				objectInfo.setDM(gDM, this);
				
				tileObj.gameObject.SetActive(false);
			}
			else
			{
				if (objectInfo == null)
				{
					Debug.Log(tileObj+" does not have objectInfo");
					continue;
				}
				objectInfo.setDM(gDM, this);
				objectInfo.setPosition(tileObj.position);
				
				tileObj.gameObject.SetActive(true);
				
				// Child lights are switched off for every active linked object, and an entity's
				// slash trails are hidden as well.
				Component[] lights = tileObj.GetComponentsInChildren(typeof(Light));
		
				foreach (Light light in lights)
				{
					GameObject lightObject = light.gameObject;
					lightObject.active = false;
				}
		
				EntityInfo enInfo = tileObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
				if (enInfo)
				{
					foreach (TrailRenderer s in enInfo.slashFX)
						s.gameObject.active = false;
				}
				
				// Only Dynamic and Chests children are registered. Within each, the first matching
				// component type wins, so an object with EntityInfo is never registered as a door.
				if (parentLayer == levelLayer[2]
				&& gDM)
				{
					EntityInfo ent = tileObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
					if (ent)
					{
						gDM.registerEntity(tileObj.transform);
					}
					else
					{
						DoorInfo door = tileObj.GetComponent(typeof(DoorInfo)) as DoorInfo;
						if (door)
							gDM.registerDoor(door);
						else
						{
							SecretDoorInfo secDoor = tileObj.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo;
							if (secDoor)
								gDM.registerDoor(secDoor);
						}
					}
				}
				else if (parentLayer == levelLayer[4]
				&& gDM)
				{
					ChestInfo chest = tileObj.GetComponent(typeof(ChestInfo)) as ChestInfo;
					if (chest)
						gDM.registerChest(chest);
					else
					{
						InteractiveStaticInfo iStatic = tileObj.GetComponent(typeof(InteractiveStaticInfo)) as InteractiveStaticInfo;
						if (iStatic)
							gDM.registerChest(iStatic);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The caller must pass a position inside the grid; the index is y times width plus x.
	/// </summary>
	public virtual void RegisterTile(TileInfo tileInfo, Vector2 tilePos)
	{
		floorScripts[(int)(tilePos.y * gDungeonWidth + tilePos.x)] = tileInfo;
	}
	
	public virtual void RegisterWall(WallInfo wallInfo, Vector2 wallPos)
	{
		wallScripts[(int)(wallPos.y * gDungeonWidth + wallPos.x)] = wallInfo;
	}
	
	/// <summary>
	/// An interactive static object decides alone: the tile is selectable until that object is
	/// looted. Otherwise, a blocker or a static object rejects the position, and so does a tile not
	/// initially visible unless bIgnoreInitiallyVisible is set. A tile with no object must also
	/// pass the DungeonMaster node check at ground height with argument 4.
	/// </summary>
	public virtual bool positionSelectable(Transform testTile, bool bIgnoreInitiallyVisible)
	{
		if (testTile)
		{
			TileInfo tileInfo = testTile.GetComponent(typeof(TileInfo)) as TileInfo;
			if (tileInfo)
			{
				GameObject tileObj = tileInfo.gObject;
				GameObject tileBlocker = tileInfo.gBlocker;
	            	
				if (tileObj
				&& ((InteractiveStaticInfo)tileObj.GetComponent(typeof(InteractiveStaticInfo))))
				{
					if (((InteractiveStaticInfo)tileObj.GetComponent(typeof(InteractiveStaticInfo))).IsLooted())
						return false;
					else return true;
				}
				else if(tileBlocker //tileObj blocks
				|| (tileObj && ((StaticInfo)tileObj.GetComponent(typeof(StaticInfo)))) //tileObj is static object
				|| (!bIgnoreInitiallyVisible && !tileInfo.gInitiallyVisible))
				{
					return false;
				}
			
				//solid obstacles
				if (!tileInfo.GetTileObject())
				if (gDM.CheckNodeAtPosition(new Vector3(testTile.position.x, 0, testTile.position.z), 4) == false)
				{
					return false;
				}			
			
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// X is checked against height and y against width, with index x times width plus y; with width
	/// 10, (2,3) maps to 23. A cell counts as viewable if it has a floor script, a wall script or
	/// positive wall data.
	/// </summary>
	public virtual bool positionViewable(Vector2 testPosition)
	{
		float testPosX = testPosition.x;
		float testPosY = testPosition.y;
		
		// Stops the lookups below when the imported data is shorter than the grid.
		if (gWallData == null || gWallData.Length<totalTiles
		 || gFloorData == null || gFloorData.Length<totalTiles)
		{
			Debug.LogError("Data does not match dungeon size.  Please reimport data and restart.");
			return false;
		}
		
		//out of bounds check
		if (testPosX < 0 || testPosY < 0 || testPosY > gDungeonWidth - 1 || testPosX > gDungeonHeight - 1)
		{
			return false;
		}
		
		if (floorScripts[(int)(testPosX * gDungeonWidth + testPosY)] == null
		 && wallScripts[(int)(testPosX * gDungeonWidth + testPosY)] == null
		 && gWallData[(int)(testPosX * gDungeonWidth + testPosY)] <= 0)
		{
			return false;
		}	
		
		return true;
	}

	/// <summary>
	/// Does nothing when the index is already current. Needs a child named Camera; the music source
	/// is stopped, given the new clip, played, and parented to that camera.
	/// </summary>
	public virtual void PlayMusic(int index)
	{
		if (gMusicIndex == index)
		return;

		Debug.Log("is anything even calling this?");
		Camera cam = this.transform.Find("Camera").camera;
		if (index >= 0 && index < levelMusic.Length && cam)
		{
			//if it's already playing, switch music and play that.
			if (gMusic)
			{
				if (gMusic.isPlaying)
					gMusic.Stop();
			}
			// The existing music source is reused, or a new one is created when none exists.
			if (!gMusic)
				gMusic = new GameObject("BG Music").AddComponent(typeof(AudioSource)) as AudioSource;
			gMusic.clip = levelMusic[index];
			if (gMusic)
			{
				gMusic.Play();
				gMusicIndex = index;
				gMusic.transform.parent = cam.transform;
				gMusic.name = "BG Music";
			}
		}
	}

	/// <summary>
	/// Returns null outside the grid instead of indexing; inside, it uses the same y times width
	/// plus x layout as RegisterWall.
	/// </summary>
	public virtual WallInfo GetWallInfo(Vector2 wallPos)
	{
		if (wallPos.y < 0|| wallPos.y >= gDungeonHeight
		 || wallPos.x < 0 || wallPos.x >= gDungeonWidth) return null;
	   
		return wallScripts[(int)(wallPos.y * gDungeonWidth + wallPos.x)];
	}

	/// <summary>
	/// Takes an already flattened index, bounded by totalTiles.
	/// </summary>
	public virtual WallInfo GetWallInfo1D(int wallPos)
	{
		
		if (wallPos < 0 || wallPos >= totalTiles) return null;
	   
		return wallScripts[wallPos];
	}

	/// <summary>
	/// X is bounded by height and y by width, and the index is x times width plus y. The log only
	/// reports an index past the array end; the access still follows.
	/// </summary>
	public virtual TileInfo GetTileInfo(Vector2 tilePos)
	{
		if (tilePos.x < 0 || tilePos.x >= gDungeonHeight
		 || tilePos.y < 0 || tilePos.y >= gDungeonWidth) return null;

		if (!(tilePos.x * gDungeonWidth + tilePos.y < floorScripts.Length)) Debug.Log("HOLY POOPNICKELS, WHAT HAPPENED?!");
		return floorScripts[(int)(tilePos.x * gDungeonWidth + tilePos.y)];
	}

	/// <summary>
	/// Called in the scene being left. Setting the load type to Transition makes the next Dungeon's
	/// Awake skip disk restores and call LoadBetweenLevelData.
	/// </summary>
	public virtual void SaveBetweenLevelData()
	{
		//Save Level(to not reload enemies) & Gold(initial loading updates gold text) to file
		PlayerPrefs.SetInt("TransitionLevel", Application.loadedLevel);

		PlayerPrefsScript.SetLoadType(DungeonLoadType.Transition);

		///PLAYER INFO
		//Save EquippedWeapon, EquippedArmor, CurrentXP
		PlayerInfo pi = null;
		// Inactive players are included. Each player's weapon ID, armor ID and XP go into a
		// three-int array stored under its entity name plus _Info.
		Component[] players = gameObject.GetComponentsInChildren(typeof(PlayerInfo), true);
		int[] positions = null;
		string pref = null;
		bool bPlayerLoaded = false;
		
		foreach (PlayerInfo pInfo in players)
		{
			pi = pInfo;
			if (pi)
			{
				EntityInfo entInfo = pi.GetComponent(typeof(EntityInfo)) as EntityInfo;
				pref = entInfo.stats.entityName+"_Info";
				if (pref == "Failston_Info") bPlayerLoaded = true;
	            
				int equippedWeaponID = pi.gEquippedWeaponID;
				int equippedArmorID = pi.gEquippedArmorID;
				int currentXP = pi.gCurrentXP;

				positions = new int[3];
				positions[0] = equippedWeaponID;
				positions[1] = equippedArmorID;
				positions[2] = currentXP;

				PlayerPrefsX.SetIntArray(pref, positions);
			}
		}
		// If no player carried the name tested above, that key gets a fixed default triple, so it
		// exists for the next level.
		if (!bPlayerLoaded)
		{
			positions = new int[3];
			positions[0] = 33;
			positions[1] = 38;
			positions[2] = 339;
			pref = "Failston_Info";
			
			PlayerPrefsX.SetIntArray(pref, positions);
		}
		
		///INVENTORY INFO
		//Save Inventory
		GameObject invObj = GameObject.Find("Inventory");
		if (invObj)
		{
			DungeonInventory di = invObj.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
			if (di)
			{
				// Walking backwards keeps unvisited indexes valid while RemoveAt shifts later
				// entries. IDs [5,7,9] where 7 is a key become [5,9], and the count list loses the
				// same slot.
				UnityScript.Lang.Array instanceIDListArray = new UnityScript.Lang.Array(di.gInventoryIDList);
				UnityScript.Lang.Array instanceCountListArray = new UnityScript.Lang.Array(di.gInventoryCountList);
				DungeonItem item;
				for(int i=instanceIDListArray.length-1;i>=0;i--)
				{
					item = di.GetItemByID(di.gInventoryIDList[i]);
					if (item.itemType == ItemTypes.Key)
					{
						//Delete keys
						instanceIDListArray.RemoveAt(i);
						instanceCountListArray.RemoveAt(i);
					}
				}

				PlayerPrefsX.SetIntArray("InventoryIDList", (int[])(instanceIDListArray.ToBuiltin(typeof(int))));
				PlayerPrefsX.SetIntArray("InventoryCountList", (int[])(instanceCountListArray.ToBuiltin(typeof(int))));

				PlayerPrefs.SetInt("GoldAmount", di.gGoldAmount);
			}
		}
	}
	
	/// <summary>
	/// Reads what SaveBetweenLevelData wrote. Only active players are searched, and a player whose
	/// key is missing keeps its current gear and XP. The array order is weapon, armor, XP, matching
	/// the save.
	/// </summary>
	public virtual void LoadBetweenLevelData()
		{
			//Load Level
			int lastLoadedLevel = PlayerPrefs.GetInt("TransitionLevel");
			Debug.Log("Current: " + Application.loadedLevel + ", Loaded: " + lastLoadedLevel);
			
			//retrieve positions and apply to corresponding objects
			PlayerInfo pi = null;
			Component[] players = gameObject.GetComponentsInChildren(typeof(PlayerInfo));
			foreach (PlayerInfo pInfo in players)
			{
				pi = pInfo;
				if (pi)
				{
					EntityInfo entInfo = pi.GetComponent(typeof(EntityInfo)) as EntityInfo;
					string pref = entInfo.stats.entityName+"_Info";
					
					if (PlayerPrefs.HasKey(pref))
					{
						int[] positions = PlayerPrefsX.GetIntArray(pref);
						pi.gEquippedWeaponID = positions[0];
						pi.gEquippedArmorID = positions[1];
						pi.gCurrentXP = positions[2];
					}
				}
			}
			
			//Load Inventory on new level
			GameObject invObj = GameObject.Find("Inventory");
			if (invObj)
			{
				DungeonInventory di = invObj.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
				if (di)
				{
					// These lists no longer contain keys, which SaveBetweenLevelData removed
					// before storing.
					di.gInventoryIDList = PlayerPrefsX.GetIntArray("InventoryIDList");
					di.gInventoryCountList = PlayerPrefsX.GetIntArray("InventoryCountList");
	
					di.gGoldAmount = PlayerPrefs.GetInt("GoldAmount");
				}
			}
		}
	
	/// <summary>
	/// Each stored entry is a GameObject name looked up in the scene. When that object carries
	/// TileInfo, the DungeonMaster spawns gold on it with the value 10.
	/// </summary>
	public virtual void SpawnGoldRewardsFromSave()
	{
		string tileName = null;
		GameObject tileObj = null;
		TileInfo tileInfo = null;
		
		for (int i = 0; i < sSpawnedRewards.length; i ++)
		{
			Debug.Log("Spawning reward at: " + sSpawnedRewards[i]);
			tileObj = GameObject.Find((string)sSpawnedRewards[i]);
			tileInfo = tileObj.GetComponent(typeof(TileInfo)) as TileInfo;
			if (tileInfo)
				gDM.SpawnGoldAtTile(tileInfo, 10);
		}
	}
}
