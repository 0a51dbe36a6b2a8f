/*
 * Runs the arena mode on top of DungeonMaster, where most overrides only forward to the base and
 * the arena-specific work is setup, wave spawning, player levelling, death handling and saving.
 * Start prepares the scene once: it levels players for the current wave, blocks navigation nodes
 * under closed doors, entities and chests, finalizes spawning, selects the first player and saves.
 * When CleanEntityFromLists leaves the enemy list empty, NextWave raises gCurrentWave, re-levels
 * players, resets the spawners and spawns again through SpawnWaveEnemies. gCurrentWave is the
 * shared state read by SetPlayerLevel, SpawnWaveEnemies and, through GetWave, the chapter intro
 * text.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ArenaMaster : DungeonMaster
{
	/// <summary>
	/// Gate records taken as consecutive pairs (0-1, 2-3, and so on); SpawnWaveEnemies opens both
	/// entries of a pair together and indexes the spawn master's spawnerList with the same index,
	/// so the two arrays must line up entry for entry. With an odd length the last entry is never
	/// opened by the pair loop.
	/// </summary>
	public ArenaWalls[] roomWalls;

	/// <summary>
	/// Wave number counting from 1; SetPlayerLevel and SpawnWaveEnemies both work from gCurrentWave
	/// - 1, so wave 1 means zero XP and spawn index 0.
	/// </summary>
	public int gCurrentWave;

	/// <summary>
	/// Set in Awake; BeginIntro and SpawnWaveEnemies start its coroutines, so both rely on Awake
	/// having run.
	/// </summary>
	private ArenaIntro gArenaIntro;

	public ArenaMaster()
	{
		// Unity's serialized value for this public field can replace this default when the object
		// is loaded.
		gCurrentWave = 1;
	}

	public override void Awake()
	{
		base.Awake();
		// Looks up the scene object named "Intro"; if none exists, Find returns null and the
		// GetComponent call throws here.
		gArenaIntro = GameObject.Find("Intro").GetComponent(typeof(ArenaIntro)) as ArenaIntro;
	}

	public override void Start()
	{
		Debug.LogWarning("ArenaMaster start!");
		// Players are levelled first, from whatever wave gCurrentWave already holds.
		SetPlayerLevel();
		// The on-screen cursor is hidden only for non-console controls; with console controls it
		// is left as it was.
		if (!bConsoleControls)
		{
			if (gCursor != null)
			{
				gCursor.gameObject.SetActive(false);
			}
		}
		if (UIGamepadManager.Exists())
		{
			UIGamepadManager.instance.SetUseGamepad(bConsoleControls);
		}
		bStartOver = false;
		// CameraFadeAdd returns null when a fade texture already exists, so the existing one is
		// fetched instead.
		cameraTexture = iTween.CameraFadeAdd();
		if (cameraTexture == null)
		{
			cameraTexture = iTween.GetCameraFade();
		}
		// Without a chapter intro the fade starts fully transparent (alpha 0) and the scene shows
		// at once; with one the fade is left as created.
		if (!bDoChapterIntro)
		{
			cameraTexture.guiTexture.color = new Color(0f, 0f, 0f, 0f);
		}
		int index = 0;
		Vector3 tilePosition = default(Vector3);
		EntityInfo playerInfo = null;
		// Door pass: doors flagged open are put into their open state, while closed ones have the
		// navigation node on their tile switched off in grid 4 so paths route around them.
		for (index = 0; index < gDoorList.length; index++)
		{
			DynamicInfo dynamicInfo = default(DynamicInfo);
			object item = gDoorList[index];
			if (!(item is DynamicInfo))
			{
				// List items are untyped; Boo's RuntimeServices.Coerce converts an item that is
				// not already a DynamicInfo before the cast.
				item = RuntimeServices.Coerce(item, typeof(DynamicInfo));
			}
			dynamicInfo = (DynamicInfo)item;
			tilePosition = dynamicInfo.GetTile().transform.position;
			DoorInfo doorInfo = dynamicInfo.gameObject.GetComponent(typeof(DoorInfo)) as DoorInfo;
			if (doorInfo != null)
			{
				if (doorInfo.bOpen)
				{
					doorInfo.OpenDoor(false);
				}
				else
				{
					EnableNodeAtPosition(tilePosition, false, 4, null);
				}
			}
			// One door object may carry both components; each is handled on its own, so a closed
			// door of either kind blocks the node.
			SecretDoorInfo secretDoorInfo = dynamicInfo.gameObject.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo;
			if (secretDoorInfo != null)
			{
				if (secretDoorInfo.bOpen)
				{
					secretDoorInfo.OpenDoor();
				}
				else
				{
					EnableNodeAtPosition(tilePosition, false, 4, null);
				}
			}
		}
		index = 0;
		Transform playerTransform = default(Transform);
		Component[] lights;
		// Player pass: each player's tile node is disabled with its EntityInfo attached, and every
		// child Light, inactive ones included, is switched on for the HD build and off otherwise.
		for (; index < gPlayerList.length; index++)
		{
			object playerItem = gPlayerList[index];
			if (!(playerItem is Transform))
			{
				playerItem = RuntimeServices.Coerce(playerItem, typeof(Transform));
			}
			playerTransform = (Transform)playerItem;
			playerInfo = playerTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Getting Player: ", index), ", "), playerInfo));
			Debug.LogWarning(RuntimeServices.op_Addition("Player tile = ", playerInfo.GetTile()));
			tilePosition = playerInfo.GetTile().transform.position;
			EnableNodeAtPosition(tilePosition, false, 4, playerInfo);
			if (gDungeon.bHdVersion)
			{
				Debug.Log(RuntimeServices.op_Addition("Turning on player lights: ", index));
				lights = playerTransform.GetComponentsInChildren(typeof(Light), true);
				int lightIndex = 0;
				int lightCount = lights.Length;
				while (lightIndex < lightCount)
				{
					GameObject lightObject = lights[lightIndex].gameObject;
					lightObject.active = true;
					lightIndex++;
				}
			}
			else
			{
				lights = playerTransform.GetComponentsInChildren(typeof(Light), true);
				int lightIndex = 0;
				int lightCount = lights.Length;
				while (lightIndex < lightCount)
				{
					GameObject lightObject = lights[lightIndex].gameObject;
					lightObject.active = false;
					lightIndex++;
				}
			}
		}
		// The escort's position is blocked with playerInfo, which here is the last player from the
		// loop above, or null when gPlayerList is empty.
		if (gEscort)
		{
			tilePosition = gEscort.position;
			EnableNodeAtPosition(tilePosition, false, 4, playerInfo);
		}
		index = 0;
		// Enemy pass: each enemy's tile node is blocked with its EntityInfo, and any EnemyBehavior
		// then picks targets from the full player array.
		for (; index < gEnemyList.length; index++)
		{
			object enemyItem = gEnemyList[index];
			if (!(enemyItem is Transform))
			{
				enemyItem = RuntimeServices.Coerce(enemyItem, typeof(Transform));
			}
			Transform enemyTransform = (Transform)enemyItem;
			EntityInfo enemyInfo = enemyTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
			tilePosition = enemyInfo.GetTile().transform.position;
			EnableNodeAtPosition(tilePosition, false, 4, enemyInfo);
			EnemyBehavior enemyBehavior = enemyTransform.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
			if (enemyBehavior != null)
			{
				// ToBuiltin turns the untyped player list into a Transform[] for this call.
				enemyBehavior.CheckEnemyTargets((Transform[])gPlayerList.ToBuiltin(typeof(Transform)), false);
			}
		}
		index = 0;
		// Chests block their tile node the same way closed doors do, with no entity attached.
		for (; index < gChestList.length; index++)
		{
			DynamicInfo dynamicInfo2 = default(DynamicInfo);
			object chestItem = gChestList[index];
			if (!(chestItem is DynamicInfo))
			{
				chestItem = RuntimeServices.Coerce(chestItem, typeof(DynamicInfo));
			}
			dynamicInfo2 = (DynamicInfo)chestItem;
			tilePosition = dynamicInfo2.GetTile().transform.position;
			EnableNodeAtPosition(tilePosition, false, 4, null);
		}
		// The start event fires only for a fresh game that skips the chapter intro; loaded games
		// and intro runs leave it alone.
		if (eventAtStart && !gameWasLoaded && !bDoChapterIntro)
		{
			myGUI.BeginEvent(eventToTrigger);
		}
		// bStartOver stays false for the whole setup above and turns true only after every node
		// pass is done.
		bStartOver = true;
		bFirstLoop = true;
		GameObject spawners = GameObject.Find("Spawners");
		SpawnManager spawnManager = spawners.GetComponent(typeof(SpawnManager)) as SpawnManager;
		// Spawning is finalized after the node passes; then free movement is checked without
		// combat text and gPlayerInfoList is rebuilt for the search below.
		spawnManager.FinalizeSpawn();
		CheckForFreeMove(false);
		RefreshPlayerInfoList();
		Transform firstPlayer = null;
		// Takes the first non-null entry of gPlayerInfoList; if every entry is null or the list is
		// empty, no entity is set.
		for (index = 0; index < gPlayerInfoList.Length; index++)
		{
			firstPlayer = ((!(gPlayerInfoList[index] != null)) ? null : gPlayerInfoList[index].transform);
			if (firstPlayer)
			{
				break;
			}
		}
		if (firstPlayer)
		{
			// Selects that player with snap set to true.
			StartCoroutine_Auto(setEntity(firstPlayer, true));
		}
		bInitialSetup = false;
		Resources.UnloadUnusedAssets();
		// Stores DateTime.Now as text under "arenaSaveDate", then saves slot "Arena" 0; unlike
		// SaveGame, the gold amount is not written to PlayerPrefs here.
		PlayerPrefs.SetString("arenaSaveDate", DateTime.Now.ToString());
		SaveGameMaster.instance.Save("Arena", 0, "Save");
	}

	public virtual void SpawnWaveEnemies()
	{
		bool pairOpened = false;
		int index = default(int);
		// Each pair opens on a coin flip, since Random.Range(0, 2) yields 0 or 1, and the last
		// pair is forced open if none opened before it: with four entries and two failed flips,
		// pair 1 (entries 2 and 3) still opens.
		for (index = 0; index < roomWalls.Length / 2; index++)
		{
			if (UnityEngine.Random.Range(0, 2) == 0 || (index == roomWalls.Length / 2 - 1 && !pairOpened))
			{
				pairOpened = true;
				int wallIndex = default(int);
				// The wall count of the pair's first entry bounds both entries, so the second
				// entry must hold at least as many walls.
				for (wallIndex = 0; wallIndex < roomWalls[index * 2].walls.Length; wallIndex++)
				{
					roomWalls[index * 2].walls[wallIndex].OpenDoor();
					roomWalls[index * 2].open = true;
					roomWalls[index * 2 + 1].walls[wallIndex].OpenDoor();
					roomWalls[index * 2 + 1].open = true;
				}
			}
		}
		// The intro coroutine starts once the gates are open and before enemies are spawned.
		StartCoroutine_Auto(gArenaIntro.SetupIntro());
		GameObject spawners = GameObject.Find("Spawners");
		ArenaSpawnMaster arenaSpawnMaster = spawners.GetComponent(typeof(ArenaSpawnMaster)) as ArenaSpawnMaster;
		ArenaSpawner[] chosenSpawners = new ArenaSpawner[2];
		// Two spawners are chosen, one per loop pass.
		for (index = 0; index < chosenSpawners.Length; index++)
		{
			int roomIndex;
			// Redraws a random room until it finds one marked open; this needs at least two open
			// rooms, which any opened pair supplies.
			for (roomIndex = UnityEngine.Random.Range(0, roomWalls.Length); !roomWalls[roomIndex].open; roomIndex = UnityEngine.Random.Range(0, roomWalls.Length))
			{
			}
			// Clearing open marks the room as taken, so the second draw cannot pick it again;
			// rooms opened but not picked keep open set to true into later calls.
			roomWalls[roomIndex].open = false;
			chosenSpawners[index] = arenaSpawnMaster.spawnerList[roomIndex];
		}
		// The spawn master receives the zero-based wave index: wave 1 passes 0 and wave 4 passes
		// 3.
		arenaSpawnMaster.SpawnEnemies(gCurrentWave - 1, chosenSpawners);
	}

	public virtual void SetPlayerLevel()
	{
		PlayerInfo playerInfo = null;
		Transform playerTransform = null;
		// XP grows from w = gCurrentWave - 1 as (5 + w / 2) * w * w with integer division: wave 1
		// gives 0, wave 3 gives (5 + 1) * 4 = 24, and wave 11 gives 10 * 100 = 1000.
		int experience = gCurrentWave - 1;
		experience = (5 + experience / 2) * (experience * experience);
		// Wave 19 gives 14 * 324 = 4536 and wave 20 gives 14 * 361 = 5054, so the 5000 cap applies
		// from wave 20 on.
		if (experience > 5000)
		{
			experience = 5000;
		}
		int index = default(int);
		for (index = 0; index < gPlayerList.length; index++)
		{
			object item = gPlayerList[index];
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			playerTransform = (Transform)item;
			// Every entry of gPlayerList must carry a PlayerInfo for the assignments below.
			playerInfo = playerTransform.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
			// Each player is reset to level 0 with the new XP, and LevelUpFrom(0) runs as a
			// coroutine to level up again from zero, so levels are rebuilt on every call.
			playerInfo.gCurrentLevel = 0;
			playerInfo.gCurrentXP = experience;
			StartCoroutine_Auto(playerInfo.LevelUpFrom(0));
		}
	}

	public virtual void BeginIntro()
	{
		// Starts the intro coroutine without waiting for it; ArenaOnOffScript.ResetAlpha calls
		// this when the game was not loaded.
		StartCoroutine_Auto(gArenaIntro.BeginIntro());
	}

	public virtual int GetWave()
	{
		// Read by ArenaOnOffScript.ChapterIntro, which appends the number to the chapter subtitle.
		return gCurrentWave;
	}

	/// <summary>
	/// This override and most that follow only call the base DungeonMaster member with the same
	/// arguments.
	/// </summary>
	public override void SetTextManager(OverheadTextManager textManager)
	{
		base.SetTextManager(textManager);
	}

	public override OverheadTextManager GetTextManager()
	{
		return base.GetTextManager();
	}

	public override void ForceDisplayStats()
	{
		base.ForceDisplayStats();
	}

	public override void PauseGame(bool pauseGame)
	{
		base.PauseGame(pauseGame);
	}

	public override void PauseDM(bool pauseDM)
	{
		base.PauseDM(pauseDM);
	}

	public override bool GetDMPaused()
	{
		// The arena reports the base pause state.
		return base.GetDMPaused();
	}

	public override void FinishIntro()
	{
		base.FinishIntro();
	}

	public override void Update()
	{
		base.Update();
	}

	public override bool IsPlayerMoving()
	{
		return base.IsPlayerMoving();
	}

	public override void GetObjectReferences()
	{
		base.GetObjectReferences();
	}

	public override void RefreshPlayerInfoList()
	{
		base.RefreshPlayerInfoList();
	}

	public override void CreatePlayerTileList()
	{
		base.CreatePlayerTileList();
	}

	public override Transform GetEscortTile(Transform leaderTile, int tilesBack, Vector2 backVector, Vector2 rightVector, Vector2 leftVector, bool prefersRight)
	{
		return base.GetEscortTile(leaderTile, tilesBack, backVector, rightVector, leftVector, prefersRight);
	}

	public override bool IsTileTaken(Transform testTile)
	{
		return base.IsTileTaken(testTile);
	}

	public override bool SelectTile(Transform thisTile, Transform targetObj)
	{
		return base.SelectTile(thisTile, targetObj);
	}

	public override bool CheckTargetValidity(EntityInfo sourceInfo, EntityInfo targetInfo, DestructableInfo destructable, bool isHealing, bool hasAttacked)
	{
		return base.CheckTargetValidity(sourceInfo, targetInfo, destructable, isHealing, hasAttacked);
	}

	public override bool IsSmartSelect(EntityInfo sourceEntity, EntityInfo targetEntity)
	{
		return base.IsSmartSelect(sourceEntity, targetEntity);
	}

	public override bool TargetValid(EntityInfo sourceInfo, EntityInfo targetInfo, bool aoeDrawCheck)
	{
		return base.TargetValid(sourceInfo, targetInfo, aoeDrawCheck);
	}

	public override bool GetSpecialAttackArea(EntityInfo thisEntity)
	{
		return base.GetSpecialAttackArea(thisEntity);
	}

	public override UnityScript.Lang.Array GetAoETiles()
	{
		return base.GetAoETiles();
	}

	public override UnityScript.Lang.Array GetAoETargets()
	{
		return base.GetAoETargets();
	}

	public override void ClearAoETiles()
	{
		base.ClearAoETiles();
	}

	public override bool CheckForRangedAttack(EntityInfo thisEntity, DynamicInfo targetDynamic)
	{
		return base.CheckForRangedAttack(thisEntity, targetDynamic);
	}

	public override int GetBlastRange(EntityInfo thisEntity, Transform targetTransform)
	{
		return base.GetBlastRange(thisEntity, targetTransform);
	}

	/// <summary>
	/// The four-argument form passes forceToggle as false; Start calls it with gridID 4.
	/// </summary>
	public override void EnableNodeAtPosition(Vector3 nodePos, bool enable, int gridID, EntityInfo entityInfo)
	{
		EnableNodeAtPosition(nodePos, enable, gridID, entityInfo, false);
	}

	public override void EnableNodeAtPosition(Vector3 nodePos, bool enable, int gridID, EntityInfo entityInfo, bool forceToggle)
	{
		base.EnableNodeAtPosition(nodePos, enable, gridID, entityInfo, forceToggle);
	}

	public override bool CheckNodeAtPosition(Vector3 nodePos, int gridID)
	{
		return base.CheckNodeAtPosition(nodePos, gridID);
	}

	public override void MakeSelection(Transform thisTile)
	{
		base.MakeSelection(thisTile);
	}

	public override void SetOther(Transform other)
	{
		base.SetOther(other);
	}

	public override void ScanPath()
	{
		base.ScanPath();
	}

	public override void TakePath()
	{
		base.TakePath();
	}

	public override void FinalizePath()
	{
		base.FinalizePath();
	}

	public override void LootChestEvent(ChestInfo otherChest)
	{
		base.LootChestEvent(otherChest);
	}

	/// <summary>
	/// Coroutine overrides of this shape start the base coroutine themselves and hand back an empty
	/// enumerator, so a caller that yields on the result resumes at once while the base routine
	/// runs separately.
	/// </summary>
	public override IEnumerator OpenDoorEvent(DoorInfo otherDoor)
	{
		StartCoroutine_Auto(base.OpenDoorEvent(otherDoor));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override bool IsValidAttackPosition(Transform targetTransform, EntityInfo sourceEntity, int targetDistance, AttackShapes attackShape, Vector2 attackRange, Transform sourceTile)
	{
		return base.IsValidAttackPosition(targetTransform, sourceEntity, targetDistance, attackShape, attackRange, sourceTile);
	}

	public override bool IsValidDestructableTarget(DestructableInfo targetDestructable, EntityInfo sourceEntity, int targetDistance, AttackShapes attackShape, Vector2 attackRange)
	{
		return base.IsValidDestructableTarget(targetDestructable, sourceEntity, targetDistance, attackShape, attackRange);
	}

	/// <summary>
	/// Defaults resetCursor to false.
	/// </summary>
	public override void ClearSelection()
	{
		ClearSelection(false);
	}

	public override void ClearSelection(bool resetCursor)
	{
		base.ClearSelection(resetCursor);
	}

	public override void LootChest(ChestInfo otherChest)
	{
		base.LootChest(otherChest);
	}

	public override void LootInteractive()
	{
		base.LootInteractive();
	}

	public override void CheckFogOfWar()
	{
		base.CheckFogOfWar();
	}

	public override void SetBlockInput(bool setIt)
	{
		base.SetBlockInput(setIt);
	}

	public override void PrepareAttack(Transform sourceObj, Transform targetObj)
	{
		base.PrepareAttack(sourceObj, targetObj);
	}

	public override void FinalizeTrapAttack(Transform trapObj, Transform targetObj)
	{
		base.FinalizeTrapAttack(trapObj, targetObj);
	}

	public override void FinalizeAttack(Transform targetObj)
	{
		base.FinalizeAttack(targetObj);
	}

	public override void FinalizeAoEAttack(attackStats attack, EntityInfo sourceScript)
	{
		base.FinalizeAoEAttack(attack, sourceScript);
	}

	public override int ModifyDamageForDifficulty(int damage, bool sourceIsEnemy)
	{
		return base.ModifyDamageForDifficulty(damage, sourceIsEnemy);
	}

	public override bool CheckForAndApplyStatusDamage(attackStats attack, int damageDealt, EntityInfo sourceEntityInfo, EntityInfo targetEntityInfo, bool isAoE)
	{
		// The base result is not passed on; callers of this override get false every time.
		base.CheckForAndApplyStatusDamage(attack, damageDealt, sourceEntityInfo, targetEntityInfo, isAoE);
		return false;
	}

	public override IEnumerator CheckIfAllPlayersAttacked()
	{
		StartCoroutine_Auto(base.CheckIfAllPlayersAttacked());
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override IEnumerator FinalizeStatusAttack(EntityInfo entityInfo)
	{
		StartCoroutine_Auto(base.FinalizeStatusAttack(entityInfo));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override CachedMoveTile GetTileFromPool(int pathIndex)
	{
		return base.GetTileFromPool(pathIndex);
	}

	public override void ReturnTileToPool(GameObject tileObject)
	{
		base.ReturnTileToPool(tileObject);
	}

	public override void drawMovePath(Vector3[] thisPath)
	{
		// Defaults pathBlocked to false.
		drawMovePath(thisPath, false);
	}

	public override void drawMovePath(Vector3[] thisPath, bool pathBlocked)
	{
		base.drawMovePath(thisPath, pathBlocked);
	}

	public override void ClearMovePath()
	{
		base.ClearMovePath();
	}

	public override void DrawMoveIndicatorTiles()
	{
		base.DrawMoveIndicatorTiles();
	}

	public override bool TestTileForDetectedTraps(TileInfo tileInfo)
	{
		return base.TestTileForDetectedTraps(tileInfo);
	}

	public override UnityScript.Lang.Array TestPathForTriggers(UnityScript.Lang.Array inArray)
	{
		return base.TestPathForTriggers(inArray);
	}

	public override void EscortEndTurn(EntityInfo entityInfo)
	{
		base.EscortEndTurn(entityInfo);
	}

	public override IEnumerator EndTurn()
	{
		StartCoroutine_Auto(base.EndTurn());
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void UpdatePlayerStatusEffects()
	{
		base.UpdatePlayerStatusEffects();
	}

	public override bool TargetExists()
	{
		return base.TargetExists();
	}

	public override UnityScript.Lang.Array CreateTileListForMove(int rangeToTest, Transform sourceObj)
	{
		return base.CreateTileListForMove(rangeToTest, sourceObj);
	}

	public override UnityScript.Lang.Array CreateTileListForTraps(int rangeToTest, Transform sourceObj)
	{
		return base.CreateTileListForTraps(rangeToTest, sourceObj);
	}

	public override bool TestTileForMove(Transform testTile)
	{
		return base.TestTileForMove(testTile);
	}

	public override UnityScript.Lang.Array CreateTileListForInteract(int rangeToTest, Transform sourceObj)
	{
		return base.CreateTileListForInteract(rangeToTest, sourceObj);
	}

	public override Transform TestTileForInteract(Transform testTile)
	{
		return base.TestTileForInteract(testTile);
	}

	public override UnityScript.Lang.Array CreateTileListForRanged(int rangeToTest, Transform targetObj, bool AoECheck)
	{
		return base.CreateTileListForRanged(rangeToTest, targetObj, AoECheck);
	}

	public override UnityScript.Lang.Array CreateTileListForBlast(int rangeToTest, Transform targetObj)
	{
		return base.CreateTileListForBlast(rangeToTest, targetObj);
	}

	public override UnityScript.Lang.Array CreateTileListForCharge(int rangeToTest, Transform targetObj)
	{
		return base.CreateTileListForCharge(rangeToTest, targetObj);
	}

	public override bool TestTileForCharge(Transform testTile, Transform targetObj)
	{
		return base.TestTileForCharge(testTile, targetObj);
	}

	public override bool CheckForStraightPath(Transform testTile, Transform targetObj)
	{
		return base.CheckForStraightPath(testTile, targetObj);
	}

	public override Transform TestTileAtPosition(Vector2 testPos, Transform targetObj, bool AoECheck)
	{
		return base.TestTileAtPosition(testPos, targetObj, AoECheck);
	}

	public override void CheckEnemySight(bool forceFullCheck)
	{
		base.CheckEnemySight(forceFullCheck);
	}

	/// <summary>
	/// Yielding on this returns at once; the base wait runs as its own coroutine and does not delay
	/// the caller.
	/// </summary>
	public override IEnumerator WaitASecond(float amount)
	{
		StartCoroutine_Auto(base.WaitASecond(amount));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void AdjustableNotification(bool pauseGame, Vector2 position, Vector2 dimensions, string displayText, GameObject imageToDisplay, SpriteText.Alignment_Type alignment)
	{
		base.AdjustableNotification(pauseGame, position, dimensions, displayText, imageToDisplay, alignment);
	}

	public override Transform getTileAtPosition(Vector2 thisPos)
	{
		return base.getTileAtPosition(thisPos);
	}

	public override TileInfo GetTileInfoAtPosition(Vector2 thisPos)
	{
		return base.GetTileInfoAtPosition(thisPos);
	}

	public override WallInfo GetWallAtPosition(Vector2 thisPos)
	{
		return base.GetWallAtPosition(thisPos);
	}

	public override Dungeon GetDungeon()
	{
		return base.GetDungeon();
	}

	public override void registerEntity(Transform entity)
	{
		base.registerEntity(entity);
	}

	public override void registerDoor(DynamicInfo dynamic)
	{
		base.registerDoor(dynamic);
	}

	public override void registerChest(DynamicInfo dynamic)
	{
		base.registerChest(dynamic);
	}

	public override IEnumerator setEntity(Transform entity, bool snap)
	{
		// Start uses this to select the first player, and the selection likewise runs detached
		// from the caller.
		StartCoroutine_Auto(base.setEntity(entity, snap));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void CreateMoveTileCache()
	{
		base.CreateMoveTileCache();
	}

	public override void SnapCamera(Vector3 newPos)
	{
		// Default snap time is 0.5.
		SnapCamera(newPos, 0.5f);
	}

	public override void SnapCamera(Vector3 newPos, float snapTime)
	{
		base.SnapCamera(newPos, snapTime);
	}

	public override Transform GetEntity()
	{
		return base.GetEntity();
	}

	public override Transform GetSelected()
	{
		return base.GetSelected();
	}

	public override void cycleAbility(bool next)
	{
		base.cycleAbility(next);
	}

	public override void cycleEntity(bool next)
	{
		base.cycleEntity(next);
	}

	/// <summary>
	/// After the base kill, an entity carrying a SpawnHelper has its whole GameObject destroyed,
	/// while others are left in the scene.
	/// </summary>
	public override void KillEntity(Transform deadEntity)
	{
		base.KillEntity(deadEntity);
		SpawnHelper spawnHelper = deadEntity.GetComponent(typeof(SpawnHelper)) as SpawnHelper;
		if (spawnHelper)
		{
			// Unity's Destroy takes effect after the current frame update, so deadEntity can still
			// be read for the rest of this frame.
			UnityEngine.Object.Destroy(deadEntity.gameObject);
		}
	}

	public override void CleanEntityFromLists(Transform deadEntity)
	{
		// The base removal comes first, so the empty check below sees the list without deadEntity.
		base.CleanEntityFromLists(deadEntity);
		// The last enemy of a wave gone, the next wave comes.
		if (gEnemyList.length == 0)
		{
			// NextWave runs inside this call, in the same frame as the death.
			NextWave();
		}
	}

	/// <summary>
	/// The next wave, brought in as the arena's start brings the first: the heroes levelled for it, its enemies
	/// spawned through the gates and handed to the spawn manager, then the chapter intro with its number, after which
	/// the arena rises and saves (ArenaOnOffScript.ResetAlpha).
	/// </summary>
	public virtual void NextWave()
	{
		// The wave number rises before levelling and spawning, because both read it.
		gCurrentWave++;
		// Clearing gameWasLoaded lets ArenaOnOffScript.ResetAlpha start the intro for this wave,
		// even in a game that was loaded.
		gameWasLoaded = false;
		SetPlayerLevel();
		GameObject spawners = GameObject.Find("Spawners");
		SpawnManager spawnManager = spawners.GetComponent(typeof(SpawnManager)) as SpawnManager;
		// Old spawn entries are cleared and every spawner's tiles are reset before the new wave's
		// rooms are chosen.
		spawnManager.spawnList.Clear();
		foreach (ArenaSpawner spawner in (spawners.GetComponent(typeof(ArenaSpawnMaster)) as ArenaSpawnMaster).spawnerList)
		{
			spawner.ResetSpawnTiles();
		}
		SpawnWaveEnemies();
		// The same finalize step Start uses, run only after the new enemies are spawned.
		spawnManager.FinalizeSpawn();
		// bFirstLoop is set true again, as at the end of Start's setup.
		bFirstLoop = true;
	}

	public override void EnableEntity(Transform entity)
	{
		base.EnableEntity(entity);
	}

	public override void CheckForTriggeredObjectives(Transform deadEntity)
	{
		base.CheckForTriggeredObjectives(deadEntity);
	}

	public override void CheckForGoldDrop(EntityInfo entityInfo)
	{
		base.CheckForGoldDrop(entityInfo);
	}

	public override void SpawnGoldAtTile(TileInfo tileInfo, int amount)
	{
		base.SpawnGoldAtTile(tileInfo, amount);
	}

	/// <summary>
	/// Does nothing, so no trophy is placed in the arena.
	/// </summary>
	public override void SpawnTrophyAtTile(TileInfo tileInfo)
	{
	}

	public override Transform[] GetPlayerList()
	{
		return base.GetPlayerList();
	}

	public override Transform[] GetEnemyList()
	{
		return base.GetEnemyList();
	}

	public override Transform GetEscort()
	{
		return base.GetEscort();
	}

	public override void CheckForFreeMove(bool runCombatText)
	{
		base.CheckForFreeMove(runCombatText);
	}

	public override void BeginGroupMove()
	{
		base.BeginGroupMove();
	}

	public override void EndGroupMove()
	{
		base.EndGroupMove();
	}

	public override void EnableGroupMove(bool enable)
	{
		base.EnableGroupMove(enable);
	}

	public override void ShakeCamera(float shakeDuration)
	{
		base.ShakeCamera(shakeDuration);
	}

	public override int GetTileDistance(Vector3 sourceTilePos, Vector3 targetTilePos)
	{
		return base.GetTileDistance(sourceTilePos, targetTilePos);
	}

	public override bool IsTileAdjacent(Vector3 sourceTilePos, Vector3 targetTilePos)
	{
		return base.IsTileAdjacent(sourceTilePos, targetTilePos);
	}

	public override Vector2 ConvertWorldPosToTilePos(Vector3 worldPos)
	{
		return base.ConvertWorldPosToTilePos(worldPos);
	}

	public override Vector3 GetCursorPosition()
	{
		return base.GetCursorPosition();
	}

	public override void SetCursorPosition(Vector3 targetPos)
	{
		base.SetCursorPosition(targetPos);
	}

	public override void CursorComplete()
	{
		base.CursorComplete();
	}

	public override void UpdateCursorTarget(Vector3 cursorPos)
	{
		base.UpdateCursorTarget(cursorPos);
	}

	public override void UpdateCursorVisibility()
	{
		base.UpdateCursorVisibility();
	}

	public override void MoveCursor(Vector2 thisDirection)
	{
		base.MoveCursor(thisDirection);
	}

	public override void ResetCamera()
	{
		base.ResetCamera();
	}

	public override void SaveWalls()
	{
		base.SaveWalls();
	}

	public override void RestoreHiddenWalls()
	{
		base.RestoreHiddenWalls();
	}

	public override void ClearWalls()
	{
		base.ClearWalls();
	}

	public override void RemoveWalls()
	{
		base.RemoveWalls();
	}

	public override void GetCurrentRotation()
	{
		base.GetCurrentRotation();
	}

	public override void RemoveWallIterative(Vector2 targetTilePos, DIRECTIONS direction)
	{
		base.RemoveWallIterative(targetTilePos, direction);
	}

	public override bool CanSave()
	{
		return base.CanSave();
	}

	public override void SaveGame(bool forceSave)
	{
		// forceSave skips the CanSave check; the save itself writes the date key, the "Arena" slot
		// 0 and then the inventory gold under "GoldAmount".
		if (forceSave || CanSave())
		{
			PlayerPrefs.SetString("arenaSaveDate", DateTime.Now.ToString());
			SaveGameMaster.instance.Save("Arena", 0, "Save");
			PlayerPrefs.SetInt("GoldAmount", myGUI.gInventory.gGoldAmount);
		}
	}

	/// <summary>
	/// The same three writes as SaveGame, with no CanSave check at all.
	/// </summary>
	public override void AutoSaveGame()
	{
		PlayerPrefs.SetString("arenaSaveDate", DateTime.Now.ToString());
		SaveGameMaster.instance.Save("Arena", 0, "Save");
		PlayerPrefs.SetInt("GoldAmount", myGUI.gInventory.gGoldAmount);
	}

	public override void SaveFogVisibility(Vector2 tilePos)
	{
		base.SaveFogVisibility(tilePos);
	}

	public override bool LoadFogVisibility(Vector2 tilePos)
	{
		return base.LoadFogVisibility(tilePos);
	}

	public override void SaveReward(Vector2 tilePos, int amount)
	{
		base.SaveReward(tilePos, amount);
	}

	public override int LoadReward(Vector2 tilePos)
	{
		return base.LoadReward(tilePos);
	}

	public override void SaveWaterLevel(Vector2 tilePos, bool raised)
	{
		base.SaveWaterLevel(tilePos, raised);
	}

	public override bool LoadWaterLevel(Vector2 tilePos)
	{
		return base.LoadWaterLevel(tilePos);
	}

	public override void EndLevel()
	{
		base.EndLevel();
	}

	public override void LoadNextLevel()
	{
		base.LoadNextLevel();
	}

	public override bool GetDoubleTime()
	{
		return base.GetDoubleTime();
	}

	public override void SetDoubleTime(bool onOff)
	{
		base.SetDoubleTime(onOff);
	}

	public override void SetSelectionTargets(Transform target1, Transform target2)
	{
		base.SetSelectionTargets(target1, target2);
	}

	public override void GodMode(bool onOff)
	{
		base.GodMode(onOff);
	}

	public override void PlayErrorSound()
	{
		base.PlayErrorSound();
	}

	public override void PlaySelectionSound()
	{
		base.PlaySelectionSound();
	}

	public override void PlaySelectTargetSound()
	{
		base.PlaySelectTargetSound();
	}

	public override void PlayEnemiesSpotted()
	{
		base.PlayEnemiesSpotted();
	}

	public override Transform GetgOther()
	{
		return base.GetgOther();
	}

	public override Transform GetGSelection()
	{
		return base.GetGSelection();
	}

	public override Transform getgCameraTarget()
	{
		return base.getgCameraTarget();
	}

	public override void SetQueueTimer(float time)
	{
		base.SetQueueTimer(time);
	}

	public override void AmbushSmoke(GameObject[] enemyList)
	{
		base.AmbushSmoke(enemyList);
	}

	public override void AmbushSpawnEnemies(GameObject[] enemyList)
	{
		base.AmbushSpawnEnemies(enemyList);
	}

	public override void StartEscort(GameObject escortObject)
	{
		base.StartEscort(escortObject);
	}

	public override IEnumerator Teleport(Transform[] transforms)
	{
		StartCoroutine_Auto(base.Teleport(transforms));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void AddEventToQueue(GameObject eventGameObject, string startEventFunction, object objectToPass)
	{
		base.AddEventToQueue(eventGameObject, startEventFunction, objectToPass);
	}

	public override void AddEventToFrontOfQueue(GameObject eventGameObject, string startEventFunction, object objectToPass)
	{
		base.AddEventToFrontOfQueue(eventGameObject, startEventFunction, objectToPass);
	}

	public override void NextEventFromQueue()
	{
		base.NextEventFromQueue();
	}

	public override bool IsEventRunning()
	{
		return base.IsEventRunning();
	}

	/// <summary>
	/// Both player sound hooks are empty, so no selection or walk-confirm sound plays for players
	/// in the arena.
	/// </summary>
	public override void PlayPlayerSelectSound(PlayerInfo playerInfo)
	{
	}

	public override void PlayPlayerConfirmWalkSound(PlayerInfo playerInfo)
	{
	}
}
