/*
 * Switches the dungeon between turn-based combat and free group movement, and also runs cursor and
 * camera control and the bookkeeping for walls that block sight. CheckForFreeMove looks at enemy
 * targeting and, from that, queues either EndGroupMove or BeginGroupMove. BeginGroupMove heals the
 * party, makes the first live player the leader and, when allowGroupMove is set, hides the other
 * members and frees their tiles. EndGroupMove reverses this, placing each member on its slot in
 * gPlayerTileList. Both end by calling NextEventFromQueue, so they are meant to run as queued
 * events. Cursor code maps world positions to tiles of 10 units, with the row taken from negated
 * z.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

public partial class DungeonMaster : MonoBehaviour
{
	/// <summary>
	/// Reuses the tile's cached DungeonReward when there is one; otherwise it instantiates the
	/// prefab at the tile with the prefab's rotation and caches it on the tile. The tile name is
	/// pushed onto sSpawnedRewards on every call, so a tile that gets gold twice appears twice.
	/// </summary>
	public virtual void SpawnGoldAtTile(TileInfo tileInfo, int amount)
	{
		DungeonReward dungeonReward = tileInfo.gReward;
		if (!dungeonReward)
		{
			GameObject rewardObject = (GameObject)UnityEngine.Object.Instantiate(gDungeon.rewardObject, tileInfo.transform.position, gDungeon.rewardObject.transform.rotation);
			// In non-HD builds the scene object named "Point light" is deactivated each time a new
			// reward object is created.
			if (!gDungeon.bHdVersion)
			{
				GameObject pointLight = GameObject.Find("Point light");
				pointLight.active = false;
			}
			dungeonReward = (rewardObject.GetComponent(typeof(DungeonReward)) as DungeonReward);
			tileInfo.gReward = dungeonReward;
		}
		if (dungeonReward)
		{
			dungeonReward.SpawnGold(tileInfo, amount);
		}
		sSpawnedRewards.Push(tileInfo.gameObject.name);
	}

	public virtual void SpawnTrophyAtTile(TileInfo tileInfo)
	{
	}

	public virtual Transform[] GetPlayerList()
	{
		return (Transform[])gPlayerList.ToBuiltin(typeof(Transform));
	}

	public virtual Transform[] GetEnemyList()
	{
		return (Transform[])gEnemyList.ToBuiltin(typeof(Transform));
	}

	public virtual Transform GetEscort()
	{
		return gEscort;
	}

	/// <summary>
	/// An enemy with at least one target means the party is in combat. In that case, if free move
	/// was on, it is switched off, normal gold drop is re-enabled and EndGroupMove is queued when
	/// there is a current entity. If no enemy has targets and free move was off, every player's
	/// turn is ended and BeginGroupMove is queued.
	/// </summary>
	public virtual void CheckForFreeMove(bool runCombatText)
	{
		int index = 0;
		EnemyBehavior enemyBehavior = null;
		EntityInfo entityInfo = null;
		Transform[] enemies = (Transform[])gEnemyList.ToBuiltin(typeof(Transform));
		index = 0;
		while (index < enemies.Length)
		{
			enemyBehavior = (enemies[index].GetComponent(typeof(EnemyBehavior)) as EnemyBehavior);
			// An enemy with no EnemyBehavior, or with zero targets, does not count as engaged.
			if (!enemyBehavior || enemyBehavior.GetTargetCount() <= 0)
			{
				index++;
				continue;
			}
			if (bFreeMove)
			{
				bFreeMove = false;
				bNormalGoldDrop = true;
				if (gEntity)
				{
					AddEventToQueue(gameObject, "EndGroupMove", null);
				}
				if (runCombatText)
				{
					AddEventToQueue(combatOnOffText.gameObject, "TurnOn", null);
				}
			}
			// One engaged enemy is enough, so the method returns without checking the rest or
			// reaching the free-move branch.
			return;
		}
		Debug.Log("bFreeMove = " + bFreeMove);
		Transform[] players = (Transform[])gPlayerList.ToBuiltin(typeof(Transform));
		if (!bFreeMove)
		{
			index = 0;
			while (index < players.Length)
			{
				entityInfo = (players[index].GetComponent(typeof(EntityInfo)) as EntityInfo);
				entityInfo.EndTurn();
				index++;
			}
			// The flag is set only after every player's turn has ended, and before BeginGroupMove
			// is queued.
			bFreeMove = true;
			AddEventToQueue(gameObject, "BeginGroupMove", null);
			if (bStartOver)
			{
				AddEventToQueue(combatOnOffText.gameObject, "TurnOn", null);
			}
			// Hides the end-turn control while in free movement.
			myGUI.ToggleEndTurn(false);
		}
		else if (bFreeMove && bFirstLoop)
		{
			// When free move is already on during the first loop, BeginGroupMove is queued again
			// so the group setup still runs.
			AddEventToQueue(gameObject, "BeginGroupMove", null);
		}
	}

	public virtual void BeginGroupMove()
	{
		Debug.LogWarning("BeginGroupMove!!!");
		int playerIndex = 0;
		bool leaderFound = false;
		Component[] renderers = null;
		Renderer renderer = null;
		Transform target = null;
		TileInfo tileInfo = null;
		BoxCollider boxCollider = null;
		// Refreshes gPlayerInfoList first so the slot indices used below match the current party.
		RefreshPlayerInfoList();
		cameraScript.TogglePlayerHealthBars(false);
		playerIndex = 0;
		while (playerIndex < gPlayerInfoList.Length)
		{
			if (gPlayerInfoList[playerIndex])
			{
				if (gDungeon.bHdVersion)
				{
					Debug.Log("Turning Player Lights On " + playerIndex);
					// Passing true includes inactive children, so lights deactivated by an earlier
					// call are found and switched on again.
					Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
					int lightIndex = 0;
					while (lightIndex < lights.Length)
					{
						GameObject lightObject = lights[lightIndex].gameObject;
						lightObject.active = true;
						lightIndex++;
					}
				}
				else
				{
					Debug.Log("Turning Player Lights Off " + playerIndex);
					Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
					int lightIndex = 0;
					while (lightIndex < lights.Length)
					{
						GameObject lightObject = lights[lightIndex].gameObject;
						lightObject.active = false;
						lightIndex++;
					}
				}
				// The first live member is the leader; only one member per call takes this branch.
				if (!leaderFound)
				{
					leaderFound = true;
					if (allowGroupMove)
					{
						StartCoroutine_Auto(setEntity(gPlayerInfoList[playerIndex].transform, true));
					}
					gPlayerInfoList[playerIndex].RemoveAllStatusEffects();
					gPlayerInfoList[playerIndex].setHealth(gPlayerInfoList[playerIndex].getHealthMax());
					// Re-enables the leader's renderers, except those on objects named
					// "HealthBar", in case an earlier group move hid this member.
					renderers = gPlayerInfoList[playerIndex].GetComponentsInChildren(typeof(Renderer));
					IEnumerator rendererEnumerator = renderers.GetEnumerator();
					while (rendererEnumerator.MoveNext())
					{
						object element = rendererEnumerator.Current;
						if (!(element is Renderer))
						{
							element = RuntimeServices.Coerce(element, typeof(Renderer));
						}
						renderer = (Renderer)element;
						if (!renderer.enabled && renderer.gameObject.name != "HealthBar")
						{
							renderer.enabled = true;
						}
					}
					// Slot 2 gets attack index 1 and every other slot gets 0; for example, the
					// third party slot gets 1.
					if (playerIndex == 2)
					{
						gPlayerInfoList[playerIndex].setCurrentAttackIndex(1);
					}
					else
					{
						gPlayerInfoList[playerIndex].setCurrentAttackIndex(0);
					}
				}
				else
				{
					gPlayerInfoList[playerIndex].RemoveAllStatusEffects();
					gPlayerInfoList[playerIndex].setHealth(gPlayerInfoList[playerIndex].getHealthMax());
					if (playerIndex == 2)
					{
						gPlayerInfoList[playerIndex].setCurrentAttackIndex(1);
					}
					else
					{
						gPlayerInfoList[playerIndex].setCurrentAttackIndex(0);
					}
					// Followers are hidden only when group move is allowed. Otherwise they stay
					// visible on their tiles and are only healed and reset.
					if (allowGroupMove)
					{
						if (gDungeon.bHdVersion)
						{
							Debug.Log("Turning Player Lights Off " + playerIndex);
							Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
							int lightIndex = 0;
							while (lightIndex < lights.Length)
							{
								GameObject lightObject = lights[lightIndex].gameObject;
								lightObject.active = false;
								lightIndex++;
							}
						}
						renderers = gPlayerInfoList[playerIndex].GetComponentsInChildren(typeof(Renderer));
						IEnumerator rendererEnumerator = renderers.GetEnumerator();
						while (rendererEnumerator.MoveNext())
						{
							object element = rendererEnumerator.Current;
							if (!(element is Renderer))
							{
								element = RuntimeServices.Coerce(element, typeof(Renderer));
							}
							renderer = (Renderer)element;
							if (renderer.enabled && renderer.gameObject.name != "HealthBar")
							{
								renderer.enabled = false;
							}
						}
						// A disabled BoxCollider takes no part in physics or raycasts while the
						// follower is hidden.
						if (gPlayerInfoList[playerIndex].myCollider)
						{
							boxCollider = (gPlayerInfoList[playerIndex].myCollider.GetComponent(typeof(BoxCollider)) as BoxCollider);
							if (boxCollider)
							{
								boxCollider.enabled = false;
							}
						}
						if (gDungeon.bHdVersion)
						{
							Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
							int lightIndex = 0;
							while (lightIndex < lights.Length)
							{
								GameObject lightObject = lights[lightIndex].gameObject;
								lightObject.active = false;
								lightIndex++;
							}
						}
						// EndGroupMove restores renderers, colliders and rotation only for members
						// with this flag set.
						gPlayerInfoList[playerIndex].bEntityHidden = true;
						target = gPlayerInfoList[playerIndex].GetTile();
						tileInfo = (!target ? null : (target.GetComponent(typeof(TileInfo)) as TileInfo));
						if (tileInfo)
						{
							// Clears the tile's occupant and re-enables its node with no owner.
							// This is the reverse of the EnableNodeAtPosition call with false that
							// EndGroupMove makes when it puts the member back.
							tileInfo.setEntity(null);
							EnableNodeAtPosition(target.position, true, 4, null);
						}
					}
				}
			}
			playerIndex++;
		}
		// The escort is always healed and flagged bGroupMove, which EndGroupMove checks before
		// restoring it. It is hidden and taken off its tile only when group move is allowed.
		if (gEscort)
		{
			EntityInfo entityInfo = gEscort.GetComponent(typeof(EntityInfo)) as EntityInfo;
			EscortBehavior escortBehavior = gEscort.GetComponent(typeof(EscortBehavior)) as EscortBehavior;
			escortBehavior.bGroupMove = true;
			entityInfo.RemoveAllStatusEffects();
			entityInfo.setHealth(entityInfo.getHealthMax());
			if (allowGroupMove)
			{
				renderers = gEscort.GetComponentsInChildren(typeof(Renderer));
				IEnumerator rendererEnumerator = renderers.GetEnumerator();
				while (rendererEnumerator.MoveNext())
				{
					object element = rendererEnumerator.Current;
					if (!(element is Renderer))
					{
						element = RuntimeServices.Coerce(element, typeof(Renderer));
					}
					renderer = (Renderer)element;
					if (renderer.enabled && renderer.gameObject.name != "HealthBar")
					{
						renderer.enabled = false;
					}
				}
				if (entityInfo.myCollider)
				{
					boxCollider = (entityInfo.myCollider.GetComponent(typeof(BoxCollider)) as BoxCollider);
					if (boxCollider)
					{
						boxCollider.enabled = false;
					}
				}
				entityInfo.bEntityHidden = true;
				target = entityInfo.GetTile();
				tileInfo = (!target ? null : (target.GetComponent(typeof(TileInfo)) as TileInfo));
				if (tileInfo)
				{
					tileInfo.setEntity(null);
					EnableNodeAtPosition(target.position, true, 4, null);
				}
			}
		}
		// Refreshes the displayed stats, then advances the event queue, because this method runs
		// as a queued event.
		ForceDisplayStats();
		NextEventFromQueue();
	}

	/// <summary>
	/// Acts only when group move is allowed or free move is on, and needs gEntity, whose rotation
	/// is applied to every member it unhides. CreatePlayerTileList must run after
	/// RefreshPlayerInfoList, because gPlayerTileList is read with the same indices as
	/// gPlayerInfoList.
	/// </summary>
	public virtual void EndGroupMove()
	{
		if (allowGroupMove || bFreeMove)
		{
			Debug.LogWarning("EndGroupMove!!!");
			if (!gEntity)
			{
				return;
			}
			int playerIndex = 0;
			Component[] renderers = null;
			Renderer renderer = null;
			Transform tile = null;
			TileInfo tileInfo = null;
			// Captured before any member is moved, so every restored member faces the way the
			// leader faced.
			Quaternion leaderRotation = gEntity.rotation;
			BoxCollider boxCollider = null;
			RefreshPlayerInfoList();
			CreatePlayerTileList();
			playerIndex = 0;
			while (playerIndex < gPlayerInfoList.Length)
			{
				if (gPlayerInfoList[playerIndex])
				{
					if (gDungeon.bHdVersion)
					{
						Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
						int lightIndex = 0;
						while (lightIndex < lights.Length)
						{
							GameObject lightObject = lights[lightIndex].gameObject;
							lightObject.active = true;
							lightIndex++;
						}
					}
					else
					{
						Component[] lights = gPlayerInfoList[playerIndex].transform.GetComponentsInChildren(typeof(Light), true);
						int lightIndex = 0;
						while (lightIndex < lights.Length)
						{
							GameObject lightObject = lights[lightIndex].gameObject;
							lightObject.active = false;
							lightIndex++;
						}
					}
					// Every member goes back to attack index 0 here, unlike the slot-2 rule in
					// BeginGroupMove.
					gPlayerInfoList[playerIndex].setCurrentAttackIndex(0);
					// Only members that BeginGroupMove hid get their renderers and collider back;
					// their trail renderers are switched off.
					if (gPlayerInfoList[playerIndex].bEntityHidden)
					{
						renderers = gPlayerInfoList[playerIndex].GetComponentsInChildren(typeof(Renderer));
						IEnumerator rendererEnumerator = renderers.GetEnumerator();
						while (rendererEnumerator.MoveNext())
						{
							object element = rendererEnumerator.Current;
							if (!(element is Renderer))
							{
								element = RuntimeServices.Coerce(element, typeof(Renderer));
							}
							renderer = (Renderer)element;
							if (!renderer.enabled && renderer.gameObject.name != "HealthBar")
							{
								renderer.enabled = true;
							}
						}
						gPlayerInfoList[playerIndex].ToggleTrailRenderers(false, null);
						if (gPlayerInfoList[playerIndex].myCollider)
						{
							boxCollider = (gPlayerInfoList[playerIndex].myCollider.GetComponent(typeof(BoxCollider)) as BoxCollider);
							if (boxCollider)
							{
								boxCollider.enabled = true;
							}
						}
						gPlayerInfoList[playerIndex].transform.rotation = leaderRotation;
						gPlayerInfoList[playerIndex].bEntityHidden = false;
					}
					tile = gPlayerTileList[playerIndex];
					tileInfo = (!tile ? null : (tile.GetComponent(typeof(TileInfo)) as TileInfo));
					if (tileInfo)
					{
						// Moves the member onto its assigned tile's x and z but keeps its own
						// height.
						gPlayerInfoList[playerIndex].transform.position = new Vector3(tile.position.x, gPlayerInfoList[playerIndex].transform.position.y, tile.position.z);
						gPlayerInfoList[playerIndex].setPosition(new Vector2(0f, 0f));
						gPlayerInfoList[playerIndex].setPosition(gPlayerInfoList[playerIndex].transform.position);
						tileInfo.setEntity(gPlayerInfoList[playerIndex].transform);
						// Marks the tile's node as taken by this member, mirroring how
						// BeginGroupMove freed it.
						EnableNodeAtPosition(tile.position, false, 4, gPlayerInfoList[playerIndex]);
					}
				}
				playerIndex++;
			}
			EscortBehavior escortBehavior = (!gEscort ? null : (gEscort.GetComponent(typeof(EscortBehavior)) as EscortBehavior));
			// The escort is restored only if BeginGroupMove flagged it. It goes to gEscortTile,
			// not to a slot in gPlayerTileList.
			if (escortBehavior && escortBehavior.bGroupMove)
			{
				EntityInfo entityInfo = gEscort.GetComponent(typeof(EntityInfo)) as EntityInfo;
				if (entityInfo.bEntityHidden)
				{
					renderers = gEscort.GetComponentsInChildren(typeof(Renderer));
					IEnumerator rendererEnumerator = renderers.GetEnumerator();
					while (rendererEnumerator.MoveNext())
					{
						object element = rendererEnumerator.Current;
						if (!(element is Renderer))
						{
							element = RuntimeServices.Coerce(element, typeof(Renderer));
						}
						renderer = (Renderer)element;
						if (!renderer.enabled && renderer.gameObject.name != "HealthBar")
						{
							renderer.enabled = true;
						}
					}
					if (entityInfo.myCollider)
					{
						boxCollider = (entityInfo.myCollider.GetComponent(typeof(BoxCollider)) as BoxCollider);
						if (boxCollider)
						{
							boxCollider.enabled = true;
						}
					}
					gEscort.rotation = leaderRotation;
					entityInfo.bEntityHidden = false;
				}
				tile = gEscortTile;
				tileInfo = (!tile ? null : (tile.GetComponent(typeof(TileInfo)) as TileInfo));
				if (tileInfo)
				{
					entityInfo.setPosition(new Vector2(0f, 0f));
					gEscort.position = new Vector3(tile.position.x, gEscort.position.y, tile.position.z);
					entityInfo.setPosition(gEscort.position);
					tileInfo.setEntity(gEscort);
					EnableNodeAtPosition(tile.position, false, 4, entityInfo);
				}
			}
			// Makes the first live player the active entity again, the same member that
			// BeginGroupMove chose as leader.
			playerIndex = 0;
			while (playerIndex < gPlayerInfoList.Length)
			{
				if (gPlayerInfoList[playerIndex])
				{
					StartCoroutine_Auto(setEntity(gPlayerInfoList[playerIndex].transform, true));
					break;
				}
				playerIndex++;
			}
			// Runs the sight check only after every member and the escort are placed, so it uses
			// their final tiles.
			CheckEnemySight(true);
		}
		// Advances the queue even when neither flag was set. Then, if the AutoSave preference is
		// on, it shows a message and saves the game.
		NextEventFromQueue();
		if (PlayerPrefsScript.GetBool("AutoSave"))
		{
			myGUI.AddMessage("AUTO-SAVING GAME!");
			myGUI.ShowAutoSaveGame(true);
			AutoSaveGame();
		}
	}

	/// <summary>
	/// Stores the flag. During free move it also queues BeginGroupMove or EndGroupMove so the
	/// change applies at once; outside free move only the flag changes.
	/// </summary>
	public virtual void EnableGroupMove(bool enable)
	{
		allowGroupMove = enable;
		if (enable && bFreeMove)
		{
			AddEventToQueue(gameObject, "BeginGroupMove", null);
		}
		else if (!enable && bFreeMove)
		{
			AddEventToQueue(gameObject, "EndGroupMove", null);
		}
	}

	/// <summary>
	/// Shakes the camera target through iTween with an amount of 2 on x and y for shakeDuration
	/// seconds.
	/// </summary>
	public virtual void ShakeCamera(float shakeDuration)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("x", 2f);
		hashtable.Add("y", 2f);
		hashtable.Add("time", shakeDuration);
		iTween.ShakePosition(gCameraTarget.gameObject, hashtable);
		hashtable = null;
	}

	/// <summary>
	/// Manhattan distance in tiles of 10 world units, cut down to an integer. Absolute values of
	/// each coordinate are compared. Example: (10,0,-20) and (30,0,-50) give offsets 20 and 30, so
	/// 50/10 = 5.
	/// </summary>
	public virtual int GetTileDistance(Vector3 sourceTilePos, Vector3 targetTilePos)
	{
		float xOffset = Mathf.Abs(Mathf.Abs(sourceTilePos.x) - Mathf.Abs(targetTilePos.x));
		float zOffset = Mathf.Abs(Mathf.Abs(sourceTilePos.z) - Mathf.Abs(targetTilePos.z));
		return (int)((xOffset + zOffset) / 10f);
	}

	/// <summary>
	/// Uses the same offsets as GetTileDistance. The same tile (sum 0) and orthogonal neighbours
	/// (sum 10) count as adjacent; diagonal neighbours (sum 20) do not.
	/// </summary>
	public virtual bool IsTileAdjacent(Vector3 sourceTilePos, Vector3 targetTilePos)
	{
		float xOffset = Mathf.Abs(Mathf.Abs(sourceTilePos.x) - Mathf.Abs(targetTilePos.x));
		float zOffset = Mathf.Abs(Mathf.Abs(sourceTilePos.z) - Mathf.Abs(targetTilePos.z));
		int result;
		if (!(xOffset + zOffset <= 10f))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	public virtual Vector2 ConvertWorldPosToTilePos(Vector3 worldPos)
	{
		// Returns (row, column), with row = round(-z/10) and column = round(x/10). Example: world
		// (30,0,-20) gives (2,3).
		return new Vector2(UnityBuiltins.parseInt(Mathf.Round((0f - worldPos.z) / 10f)), UnityBuiltins.parseInt(Mathf.Round(worldPos.x / 10f)));
	}

	public virtual Vector3 GetCursorPosition()
	{
		return gCursor.position;
	}

	/// <summary>
	/// Does nothing while the cursor is inactive. The cursor keeps its own height, and the camera
	/// target is tweened to the cursor's x and z at the camera target's height over 0.5 s, calling
	/// CursorComplete when it finishes. UpdateCursorTarget runs at once, not after the tween.
	/// </summary>
	public virtual void SetCursorPosition(Vector3 targetPos)
	{
		if (gCursor.gameObject.active)
		{
			gCursor.position = new Vector3(targetPos.x, gCursor.position.y, targetPos.z);
			Vector3 to = gCursor.position;
			to.y = gCameraTarget.position.y;
			GameObject cameraTargetObject = gCameraTarget.gameObject;
			Boo.Lang.Hash hash = new Boo.Lang.Hash();
			hash.Add("position", to);
			hash.Add("time", 0.5f);
			hash.Add("easeType", iTween.EaseType.easeOutCubic);
			hash.Add("onCompleteTarget", this.gameObject);
			hash.Add("onComplete", "CursorComplete");
			iTween.MoveTo(cameraTargetObject, hash);
			UpdateCursorTarget(to);
		}
	}

	public virtual void CursorComplete()
	{
		// Set when the camera-target tween finishes.
		targetXYChanged = true;
	}

	public virtual void UpdateCursorTarget(Vector3 cursorPos)
	{
		gCursorInfo.SetCurrentWall(null);
		// The wall lookup takes (column, row) while the tile lookup below takes (row, column). A
		// wall found here wins, and the method returns without looking at the tile.
		WallInfo wallAtPosition = GetWallAtPosition(new Vector2(UnityBuiltins.parseInt(Mathf.Round(cursorPos.x / 10f)), UnityBuiltins.parseInt(Mathf.Round((0f - cursorPos.z) / 10f))));
		if (wallAtPosition)
		{
			gCursorInfo.SetCurrentWall(wallAtPosition.transform);
			return;
		}
		TileInfo tileInfoAtPosition = GetTileInfoAtPosition(new Vector2(UnityBuiltins.parseInt(Mathf.Round((0f - cursorPos.z) / 10f)), UnityBuiltins.parseInt(Mathf.Round(cursorPos.x / 10f))));
		if (tileInfoAtPosition)
		{
			// A secret door counts only if the tile's gObject is active. It becomes the current
			// wall, but the target lookup below still runs.
			SecretDoorInfo secretDoorInfo = (!tileInfoAtPosition.gObject || !tileInfoAtPosition.gObject.active) ? null : (tileInfoAtPosition.gObject.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo);
			if (secretDoorInfo)
			{
				gCursorInfo.SetCurrentWall(secretDoorInfo.transform);
			}
			Transform tileObject = tileInfoAtPosition.GetTileObject();
			EnemyBehavior enemyBehavior = (!tileObject ? null : (tileObject.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior));
			// A target is taken only if the object is not the acting entity and is either not an
			// enemy or a visible enemy; otherwise gCursorTarget becomes null.
			if (tileObject && tileObject != gEntity && (!enemyBehavior || enemyBehavior.bEnemyVisible))
			{
				gCursorTarget = tileObject;
				return;
			}
		}
		gCursorTarget = null;
	}

	public virtual void UpdateCursorVisibility()
	{
		// Only console controls change visibility: the cursor is hidden outside the player's turn
		// and shown at the player's turn. It is activated before SetCursorPosition is called,
		// because that method does nothing while the cursor is inactive.
		if (bConsoleControls)
		{
			if (!bPlayerTurn)
			{
				if (gCursor.gameObject.active)
				{
					gCursor.gameObject.active = false;
				}
			}
			else if (!gCursor.gameObject.active)
			{
				gCursor.gameObject.active = true;
				SetCursorPosition(gEntity.position);
			}
		}
	}

	/// <summary>
	/// Direction x is added to world x and direction y to world z. The move happens only if the
	/// dungeon reports the target tile as viewable. Example: a step of (10,0) from (30,-20) targets
	/// tile (2,4).
	/// </summary>
	public virtual void MoveCursor(Vector2 thisDirection)
	{
		Vector3 cursorPosition = GetCursorPosition();
		Vector3 targetPos = new Vector3(cursorPosition.x + thisDirection.x, cursorPosition.y, cursorPosition.z + thisDirection.y);
		Vector2 pos = new Vector2(UnityBuiltins.parseInt(Mathf.Round((0f - targetPos.z) / 10f)), UnityBuiltins.parseInt(Mathf.Round(targetPos.x / 10f)));
		if (gDungeon.positionViewable(pos))
		{
			SetCursorPosition(targetPos);
		}
	}

	/// <summary>
	/// Centres on gEntity again only during the player's turn, when the game is not over and input
	/// is not blocked.
	/// </summary>
	public virtual void ResetCamera()
	{
		if (!myGUI.InputBlocked() && !bGameOver && bPlayerTurn)
		{
			StartCoroutine_Auto(setEntity(gEntity, true));
		}
	}

	/// <summary>
	/// Pauses the game before turning the camera +90° for left or -90° for right.
	/// </summary>
	public virtual void RotateCamera(bool bLeft)
	{
		PauseGame(true);
		DungeonCamera dungeonCamera = gCamera.GetComponent(typeof(DungeonCamera)) as DungeonCamera;
		if (bLeft)
		{
			dungeonCamera.RotateAround(90f);
		}
		else
		{
			dungeonCamera.RotateAround(-90f);
		}
	}

	/// <summary>
	/// Copies the hidden-wall flags into gHiddenWallsListDuplicate. That array is allocated only on
	/// the first call, so its length comes from the list at that time.
	/// </summary>
	public virtual void SaveWalls()
	{
		if (gHiddenWallsList != null)
		{
			int index = 0;
			if (gHiddenWallsListDuplicate == null)
			{
				gHiddenWallsListDuplicate = new bool[gHiddenWallsList.Length];
			}
			index = 0;
			while (index < gHiddenWallsList.Length)
			{
				gHiddenWallsListDuplicate[index] = gHiddenWallsList[index];
				index++;
			}
		}
	}

	/// <summary>
	/// Needs an earlier SaveWalls. Copies the saved flags back and re-blocks sight for each saved
	/// true entry, finding the wall through the parallel gHiddenWallIndexes array. Entries saved as
	/// false are not unblocked here.
	/// </summary>
	public virtual void RestoreHiddenWalls()
	{
		int index = 0;
		index = 0;
		while (index < gHiddenWallsList.Length)
		{
			gHiddenWallsList[index] = gHiddenWallsListDuplicate[index];
			if (gHiddenWallsListDuplicate[index])
			{
				gDungeon.GetWallInfo1D(gHiddenWallIndexes[index]).SetBlockingSight(true);
			}
			index++;
		}
	}

	public virtual void ClearWalls()
	{
		// With no wall list, the method returns before the door and secret-door loops, so those
		// keep blocking sight.
		if (gHiddenWallsList == null)
		{
			return;
		}
		int index = 0;
		index = 0;
		while (index < gHiddenWallsList.Length)
		{
			// Unblocks each hidden wall and clears its flag, so a later RestoreHiddenWalls depends
			// on what SaveWalls stored.
			if (gHiddenWallsList[index])
			{
				gDungeon.GetWallInfo1D(gHiddenWallIndexes[index]).SetBlockingSight(false);
				gHiddenWallsList[index] = false;
			}
			index++;
		}
		index = 0;
		while (index < gHiddenDoorList.Length)
		{
			if (gHiddenDoorList[index].GetBlockingSight())
			{
				gHiddenDoorList[index].SetBlockingSight(false);
			}
			index++;
		}
		// Every secret door is unblocked, and then the list is emptied.
		SecretDoorInfo[] secretDoors = (SecretDoorInfo[])gHiddenSecretList.ToBuiltin(typeof(SecretDoorInfo));
		for (int i = 0; i < secretDoors.Length; i++)
		{
			secretDoors[i].SetBlockingSight(false);
		}
		((CollectionBase)gHiddenSecretList).Clear();
	}
}
