/*
 * Specializes the dungeon master for a level holding a phylactery object. Awake caches the scene
 * object named "Phylactery" before base setup. Start blocks path nodes under closed doors,
 * players, enemies and chests, and runs setEntity on the first player. An attack flows through
 * PrepareAttack (targets turn toward the attacker), FinalizeAttack (hit roll, damage, status,
 * stats) and FinalizeAoEAttack for area shapes, where a phylactery spanning several tiles is
 * struck at most once. DrawMoveIndicatorTiles redraws pooled path tiles and switches the
 * phylactery glow animation, and KillEntity decides how a player death ends the level.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
#pragma warning disable 219
#pragma warning disable 168
[Serializable]
public class NMDungeonMaster : DungeonMaster {
	
	/// <summary>
	/// Found by name before base.Awake runs; DrawMoveIndicatorTiles reads its animation on every
	/// redraw.
	/// </summary>
	private GameObject gPhylactery;
	
	public NMDungeonMaster () {
	}
	
	public override void Awake () {
		gPhylactery = GameObject.Find("Phylactery");
		base.Awake();
	}
	
	public override void Start () {
		if ((!bConsoleControls && (gCursor))) {
			gCursor.gameObject.active = false;
		}
		// bStartOver stays false while the node setup below runs and is set true once it is done.
		bStartOver = false;
		// If iTween's CameraFadeAdd returns nothing, the existing fade is fetched instead. Without
		// a chapter intro the fade colour is set to alpha 0, so the screen starts visible.
		cameraTexture = iTween.CameraFadeAdd();
		if ((!cameraTexture)) {
			cameraTexture = iTween.GetCameraFade();
		}
		if ((!bDoChapterIntro)) {
			cameraTexture.guiTexture.color = new Color(0, 0, 0, 0);
		}
		int n = default(int);
		Vector3 moveTo = default(Vector3);
		EntityInfo script = null;
		// Open doors are opened again through OpenDoor. Closed doors have their tile node disabled
		// with no entity attached.
		for (n = 0; n < gDoorList.length; n++) {
			DynamicInfo dooDad;
			dooDad = (DynamicInfo)gDoorList[n];
			moveTo = dooDad.GetTile().transform.position;
			DoorInfo door;
			door = (DoorInfo)dooDad.gameObject.GetComponent(typeof(DoorInfo));
			if (door) {
				if (door.bOpen) {
					door.OpenDoor(false);
				}
				else {
					EnableNodeAtPosition(moveTo, false, 4, null);
				}
			}
			// DoorInfo and SecretDoorInfo are checked independently, so an object carrying both is
			// handled twice.
			SecretDoorInfo secretDoor;
			secretDoor = (SecretDoorInfo)dooDad.gameObject.GetComponent(typeof(SecretDoorInfo));
			if (secretDoor) {
				if (secretDoor.bOpen) {
					secretDoor.OpenDoor();
				}
				else {
					EnableNodeAtPosition(moveTo, false, 4, null);
				}
			}
		}
		// Each player's tile node is disabled with that player's EntityInfo passed along.
		for (n = 0; n < gPlayerList.length; n++) {
			Transform player;
			player = (Transform)gPlayerList[n];
			script = (EntityInfo)player.GetComponent(typeof(EntityInfo));
			Debug.Log(("Getting Player: " + n + ", " + script));
			moveTo = script.GetTile().transform.position;
			EnableNodeAtPosition(moveTo, false, 4, script);
		}
		PhylacteryInfo phyInfo = null;
		TileInfo tileInfo = null;
		for (n = 0; n < gEnemyList.length; n++) {
			Transform enemy;
			enemy = (Transform)gEnemyList[n];
			script = (EntityInfo)enemy.GetComponent(typeof(EntityInfo));
			phyInfo = (PhylacteryInfo)enemy.GetComponent(typeof(PhylacteryInfo));
			// A phylactery blocks every tile in its gTileArray that has TileInfo and is not water;
			// water tiles and plain enemies' other tiles stay open.
			if(phyInfo) {
				for(int o=0; o < phyInfo.gTileArray.Length; o++) {
					moveTo = phyInfo.gTileArray[o].position;
					tileInfo = (TileInfo)phyInfo.gTileArray[o].GetComponent(typeof(TileInfo));
					if(tileInfo && !tileInfo.bWater) {
						EnableNodeAtPosition(moveTo, false, 4, script);
					}
				}
			}
			else {
				moveTo = script.GetTile().transform.position;
				EnableNodeAtPosition(moveTo, false, 4, script);
			}
			EnemyBehavior scriptTwo;
			scriptTwo = (EnemyBehavior)enemy.GetComponent(typeof(EnemyBehavior));
			// Each enemy with EnemyBehavior checks targets against the full player list, converted
			// to a Transform array.
			if (scriptTwo) {
				scriptTwo.CheckEnemyTargets(((Transform[])gPlayerList.ToBuiltin(typeof(Transform))), false);
			}
		}
		for (n = 0; n < gChestList.length; n++) {
			DynamicInfo chest;
			chest = (DynamicInfo)gChestList[n];
			moveTo = chest.GetTile().transform.position;
			EnableNodeAtPosition(moveTo, false, 4, null);
		}
		// The start event fires only for a fresh, unloaded game that has no chapter intro.
		if (((eventAtStart && !gameWasLoaded) && !bDoChapterIntro)) {
			myGUI.BeginEvent(eventToTrigger);
		}
		bStartOver = true;
		bFirstLoop = true;
		CheckForFreeMove(false);
		// setEntity starts as a coroutine only when at least one player exists; bInitialSetup is
		// cleared either way.
		if ((gPlayerList.length > 0)) {
			StartCoroutine_Auto(setEntity((Transform)gPlayerList[0], true));
		}
		bInitialSetup = false;
	}
	
	/// <summary>
	/// Only turns targets, dealing no damage. The look point uses the attacker's x and z with the
	/// target's own y, keeping the turn level. For example, an attacker at (10,0,20) and a target
	/// at height 3 make the target look at (10,3,20). Phylacteries never turn.
	/// </summary>
	public override void PrepareAttack (Transform sourceObj, Transform targetObj) {
		if ((!sourceObj)) {
			return;
		}
		EntityInfo entInfo;
		entInfo = (EntityInfo)sourceObj.GetComponent(typeof(EntityInfo));
		EntityInfo entInfo2 = null;
		PhylacteryInfo phyInfo = null;
		Vector3 worldPos = default(Vector3);
		if ((!entInfo)) {
			return;
		}
		if ((targetObj)) {
			entInfo2 = (EntityInfo)targetObj.GetComponent(typeof(EntityInfo));
			phyInfo = (PhylacteryInfo)targetObj.GetComponent(typeof(PhylacteryInfo));
			if ((!phyInfo && ((entInfo2 && (entInfo2 != entInfo))))) {
				worldPos = new Vector3(entInfo.transform.position.x, entInfo2.transform.position.y, entInfo.transform.position.z);
				iTween.LookTo(entInfo2.gameObject, worldPos, 0.5f);
			}
		}
		int i = default(int);
		for (i = (gAoEArray.length - 1); (i >= 0); i--) {
			Transform aoeTile;
			aoeTile = (Transform)gAoEArray[i];
			Transform tileObj;
			// World position maps to grid as (-z/10, x/10). For example, a world position of (30,
			// 0, -50) becomes grid (5, 3).
			tileObj = getTileAtPosition(new Vector2(((-aoeTile.position.z) / 10), (aoeTile.position.x / 10)));
			Transform tileEntity;
			tileEntity = ((TileInfo)tileObj.GetComponent(typeof(TileInfo))).getEntity();
			if ((tileEntity != null)) {
				entInfo2 = (EntityInfo)tileEntity.GetComponent(typeof(EntityInfo));
				phyInfo = (PhylacteryInfo)tileEntity.GetComponent(typeof(PhylacteryInfo));
				// Area tiles only turn occupants on the opposite side from the attacker; the
				// attacker itself and phylacteries are excluded.
				if ((!phyInfo && ((entInfo2 && ((entInfo2 != entInfo) && (entInfo2.IsEnemy != entInfo.IsEnemy)))))) {
					worldPos = new Vector3(entInfo.transform.position.x, entInfo2.transform.position.y, entInfo.transform.position.z);
					iTween.LookTo(entInfo2.gameObject, worldPos, 0.5f);
				}
			}
		}
	}
	
	/// <summary>
	/// Resolves gEntity's current attack against targetObj. Nothing is resolved unless both exist
	/// and the attacker has EntityInfo.
	/// </summary>
	public override void FinalizeAttack (Transform targetObj) {
		if (((gEntity && targetObj))) {
			EntityInfo entInfo;
			entInfo = (EntityInfo)gEntity.GetComponent(typeof(EntityInfo));
			EntityInfo entInfo2;
			entInfo2 = (EntityInfo)targetObj.GetComponent(typeof(EntityInfo));
			PhylacteryInfo phyInfo; phyInfo = (PhylacteryInfo)targetObj.GetComponent(typeof(PhylacteryInfo));
			bool bPhylacteryAttacked; bPhylacteryAttacked = false;
			DestructableInfo breakScript;
			breakScript = (DestructableInfo)targetObj.GetComponent(typeof(DestructableInfo));
			Message newMessage = default(Message);
			if ((entInfo)) {
				if ((entInfo2 || breakScript)) {
					attackStats myAttack;
					myAttack = entInfo.getCurrentAttack();
					int accuracy;
					accuracy = myAttack.attackAccuracy;
					int hitRoll;
					// The integer Random.Range(0,100) gives 0 to 99, and a hit needs a roll of at
					// least 100 minus accuracy. For example, accuracy 70 hits on rolls 30 to 99, a
					// 70% chance.
					hitRoll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
					bool doesHit;
					doesHit = (hitRoll >= (100 - accuracy));
					if (phyInfo) {
						bPhylacteryAttacked = true;
					}
					// Destructibles count as hit whatever the roll. They lose durability through a
					// coroutine instead of health. The impact effect spawns at gSelection when
					// set, otherwise at the target, keeping the prefab's own height.
					if (((doesHit || breakScript))) {
						if ((myAttack.impactEffect != null)) {
							UnityEngine.Object.Instantiate(myAttack.impactEffect, new Vector3(((gSelection != null) ? gSelection.position.x : targetObj.position.x), myAttack.impactEffect.transform.position.y, ((gSelection != null) ? gSelection.position.z : targetObj.position.z)), myAttack.impactEffect.transform.rotation);
						}
						if (breakScript) {
							StartCoroutine_Auto(breakScript.TakeDurabilityDamage());
						}
						else {
							int bonusDamage;
							// Bonus damage is dropped while gActiveTrap is set. The range runs
							// from min plus half the bonus to max plus the bonus. For example, min
							// 4, max 10 and bonus 5 give 4+5/2 = 6 up to 15, using integer
							// division.
							bonusDamage = ((!gActiveTrap) ? entInfo.GetBonusDamage() : 0);
							if ((myAttack.damageMax > 0)) {
								int damageMin;
								damageMin = (myAttack.damageMin + (bonusDamage / 2));
								int fDamage;
								fDamage = (myAttack.damageMax + bonusDamage);
								Vector2 aRange;
								// ModifyDamage returns a Vector2 whose x is the amount shown,
								// logged, added to stats and applied.
								aRange = entInfo2.ModifyDamage(damageMin, fDamage, myAttack.healing, false, ((gActiveTrap) ? true : entInfo.IsEnemy));
								entInfo2.AddOverheadParticle(aRange.x.ToString(), (myAttack.healing ? Color.green : Color.red));
								myGUI.AddHitMessage(entInfo.stats.entityName, entInfo2.stats.entityName, myAttack.attackName, myAttack.attackColor, aRange, myAttack.healing);
								// Amounts on enemy targets add to statDamageDealt. On other
								// targets, healing adds to statDamageHealed and anything else adds
								// to statDamageTaken.
								if ((entInfo2.IsEnemy)) {
									this.statDamageDealt = (int)(this.statDamageDealt + aRange.x);
								}
								else {
									if ((myAttack.healing)) {
										this.statDamageHealed = (int)(this.statDamageHealed + aRange.x);
									}
									else {
										this.statDamageTaken = (int)(this.statDamageTaken + aRange.x);
									}
								}
								// Healing is applied as negative damage.
								entInfo2.TakeDamage((int)(myAttack.healing ? -aRange.x : aRange.x), !(myAttack.impactEffect));
								ForceDisplayStats();
							}
							int statChance;
							// The status roll is separate from the hit roll and runs even when
							// damageMax is 0. Its strength is 0.66 times the bonus, truncated, so
							// a bonus of 5 gives 3.
							statChance = myAttack.statusEffect.hitChance;
							hitRoll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
							doesHit = (hitRoll >= (100 - statChance));
							if ((doesHit)) {
								StatusEffect nStatus;
								nStatus = new StatusEffect(myAttack.statusEffect, ((int)(bonusDamage * 0.66f)));
								entInfo2.AddStatusEffect(nStatus, entInfo);
							}
						}
						// The area follow-up runs on hits and misses alike, told whether the main
						// target was a phylactery.
						FinalizeAoEAttack(myAttack, entInfo, bPhylacteryAttacked);
					}
					else {
						// This branch is reached only without breakScript, so entInfo2 is set
						// here. Missing an enemy at exactly 1 health on iPhone reports an
						// achievement.
						if (Application.platform == RuntimePlatform.IPhonePlayer && entInfo2 && entInfo2.IsEnemy && entInfo2.getHealth() == 1) {
							GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100);
						}
						entInfo2.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DungeonMaster, 54), Color.white);
						myGUI.AddMissMessage(entInfo.stats.entityName, entInfo2.stats.entityName, myAttack.attackName, myAttack.attackColor);
						entInfo2.BlockDamage();
						FinalizeAoEAttack(myAttack, entInfo, bPhylacteryAttacked);
					}
				}
			}
		}
		// Input is unblocked on every path, including when there is no attacker or target.
		myGUI.BlockInput(false);
		gBlockInput = false;
	}
	
	/// <summary>
	/// Callers without the phylactery flag are treated as not having hit it.
	/// </summary>
	public override void FinalizeAoEAttack (attackStats attack, EntityInfo sourceScript) {
		FinalizeAoEAttack(attack, sourceScript, false);	
	}
	
	/// <summary>
	/// Single, Self and Charge shapes return at once. Other shapes call GetSpecialAttackArea before
	/// reading gAoEArray.
	/// </summary>
	public virtual void FinalizeAoEAttack (attackStats attack, EntityInfo sourceScript, bool bPhylacteryAttacked) {
		int n = default(int);
		bool doesHit = default(bool);
		int hitRoll = default(int);
		int bonusDamage = default(int);
		float fTemp = default(float);
		Vector2 aRange = default(Vector2);
		AttackShapes switchExpr0 = attack.attackShape;
		switch (switchExpr0) {
			case AttackShapes.Single:
			case AttackShapes.Self:
			case AttackShapes.Charge:
				return;
		}
		GetSpecialAttackArea(sourceScript);
		// Walks backward and rechecks the length each pass, so indexing stays in range if
		// gAoEArray shrinks during the loop.
		for (int i = (gAoEArray.length - 1); ((i >= 0) && (gAoEArray.length > i)); i--) {
			Transform aoeTile;
			aoeTile = (Transform)gAoEArray[i];
			Transform tileObj;
			tileObj = getTileAtPosition(new Vector2(((-aoeTile.position.z) / 10), (aoeTile.position.x / 10)));
			Transform tileEntity;
			tileEntity = ((TileInfo)tileObj.GetComponent(typeof(TileInfo))).getEntity();
			EntityInfo entInfo;
			PhylacteryInfo phyInfo;
			if ((tileEntity != null)) {
				entInfo = (EntityInfo)tileEntity.GetComponent(typeof(EntityInfo));
				phyInfo = (PhylacteryInfo)tileEntity.GetComponent(typeof(PhylacteryInfo));
				// Limits a multi-tile phylactery to one area hit. The first tile holding it sets
				// the flag, and later tiles are skipped. If the main attack already struck it,
				// every tile holding it is skipped.
				if (phyInfo && bPhylacteryAttacked != false) {
					continue;
				}
				else if (phyInfo) {
					bPhylacteryAttacked = true;
				}
				if ((entInfo != null)) {
					// Damage reaches only the opposite side. Healing reaches non-enemies, and only
					// from a non-enemy source, so enemy healers affect no one here.
					if (((((sourceScript.IsEnemy && !entInfo.IsEnemy) && !attack.healing) || ((!sourceScript.IsEnemy && entInfo.IsEnemy) && !attack.healing)) || ((!sourceScript.IsEnemy && !entInfo.IsEnemy) && attack.healing))) {
						hitRoll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
						doesHit = (hitRoll >= (100 - attack.aoeStats.aoeSuccessChance));
						if ((doesHit)) {
							if ((attack.impactEffect != null)) {
								UnityEngine.Object.Instantiate(attack.impactEffect, new Vector3(tileEntity.position.x, attack.impactEffect.transform.position.y, tileEntity.position.z), tileEntity.rotation);
							}
							bonusDamage = ((!gActiveTrap) ? sourceScript.GetBonusDamage() : 0);
							if ((attack.damageMax > 0)) {
								int aoeMin;
								// Both ends are scaled by aoeDamageModifier as a percentage. The
								// min uses integer math, while the max goes through a float and is
								// truncated. For example, min 4, max 10, bonus 5 and modifier 50
								// give (4+2)*50/100 = 3 and 15*50/100 = 7.5, truncated to 7.
								aoeMin = (attack.damageMin + (bonusDamage / 2));
								aoeMin = ((aoeMin * attack.aoeStats.aoeDamageModifier) / 100);
								fTemp = ((attack.damageMax + bonusDamage));
								fTemp = ((fTemp * attack.aoeStats.aoeDamageModifier) / 100);
								int aoeMax;
								aoeMax = (int)(fTemp);
								aRange = entInfo.ModifyDamage(aoeMin, aoeMax, attack.healing, sourceScript.IsEnemy);
								entInfo.AddOverheadParticle(aRange.x.ToString(), (attack.healing ? Color.green : Color.red));
								myGUI.AddHitMessage(sourceScript.stats.entityName, entInfo.stats.entityName, attack.attackName, attack.attackColor, aRange, attack.healing);
								entInfo.TakeDamage((int)(attack.healing ? -aRange.x : aRange.x), false);
							}
							// Status needs aoeAppliesStatus plus its own roll. Strength is the
							// bonus divided by 1.5, truncated, so a bonus of 5 gives 3.
							if ((attack.aoeStats.aoeAppliesStatus)) {
								int statChance;
								statChance = attack.statusEffect.hitChance;
								hitRoll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
								doesHit = (hitRoll >= (100 - statChance));
								if ((doesHit)) {
									StatusEffect nStatus;
									nStatus = new StatusEffect(attack.statusEffect, ((int)(bonusDamage / 1.5f)));
									entInfo.AddStatusEffect(nStatus, sourceScript);
								}
							}
						}
						else {
							if (Application.platform == RuntimePlatform.IPhonePlayer && entInfo && entInfo.IsEnemy && entInfo.getHealth() == 1) {
								GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100);
							}
							// Area misses show the miss text and log, but unlike the main attack
							// they do not call BlockDamage.
							entInfo.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DungeonMaster, 54), Color.white);
							myGUI.AddMissMessage(sourceScript.stats.entityName, entInfo.stats.entityName, attack.attackName, attack.attackColor);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Every indicator under IndicatorLayer is first returned to the pool. New tiles are drawn only
	/// on the player's turn, for a gEntity that has EntityInfo.
	/// </summary>
	public override void DrawMoveIndicatorTiles () {
		int n = default(int);
		EntityInfo entScript = null;
		CachedMoveTile cTile = null;
		TileInfo tScript = null;
		bool phylacteryOccupied = false;
		Transform child;
		foreach (Transform child_loopVar in IndicatorLayer.transform) {
			child = child_loopVar;
			ReturnTileToPool(child.gameObject);
		}
		if ((bPlayerTurn && gEntity)) {
			entScript = (EntityInfo)gEntity.GetComponent(typeof(EntityInfo));
		}
		if (entScript) {
			Transform cTileObj;
			int index = default(int);
			CachedPath[] tPath;
			tPath = (CachedPath[])entScript.gPathCache.ToBuiltin(typeof(CachedPath));
			for (n = 0; n < tPath.Length; n++) {
				// Only cached paths that are valid, unblocked and in range get a tile.
				if (tPath[n].pathValid && !tPath[n].pathBlocked && !tPath[n].pathOutOfRange) {
					cTileObj = getTileAtPosition(new Vector2(((-tPath[n].pathTarget.z) / 10), (tPath[n].pathTarget.x / 10)));
					if (cTileObj) {
						tScript = (TileInfo)cTileObj.GetComponent(typeof(TileInfo));
						index = gPathIndexMove;
						// Tiles with detected traps use the trap tile. If gPathIndexTrap is past
						// the end of PathTile, the enemy tile is used instead.
						if (TestTileForDetectedTraps(tScript)) {
							index = gPathIndexTrap;
							if ((index >= PathTile.Length)) {
								index = gPathIndexEnemy;
							}
						}
						cTile = GetTileFromPool(index);
						// An empty pool yields null, and that tile is then not drawn. Placed tiles
						// take the board tile's x and z with the PathTile prefab's height.
						if (cTile != null) {
							cTile.tileObject.transform.position = new Vector3(cTileObj.position.x, PathTile[index].transform.position.y, cTileObj.position.z);
							cTile.tileObject.transform.rotation = cTileObj.rotation;
							cTile.tileObject.transform.parent = IndicatorLayer;
							cTile.tileObject.active = true;
							cTile.tileObject.name = "PathTile_" + n;
							cTile.inUse = true;
						}
					}
				}
			}
			tPath = (CachedPath[])entScript.gTargetCache.ToBuiltin(typeof(CachedPath));
			for (n = 0; n < tPath.Length; n++) {
				if (tPath[n].pathValid && !tPath[n].pathBlocked && !tPath[n].pathOutOfRange) {
					cTileObj = getTileAtPosition(new Vector2(((-tPath[n].pathTarget.z) / 10), (tPath[n].pathTarget.x / 10)));
					if (cTileObj) {
						tScript = (TileInfo)cTileObj.GetComponent(typeof(TileInfo));
						Transform tempTile;
						tempTile = tScript.GetTileObject();
						EntityInfo oScript;
						oScript = (EntityInfo)tempTile.GetComponent(typeof(EntityInfo));
						PhylacteryInfo pInfo; pInfo = (PhylacteryInfo)tempTile.GetComponent(typeof(PhylacteryInfo));
						DestructableInfo dInfo;
						dInfo = (DestructableInfo)tempTile.GetComponent(typeof(DestructableInfo));
						index = gPathIndexMove;
						// Targets that are enemies or destructibles get the enemy tile, and a
						// phylactery among them marks it occupied. Friendly entities get the
						// friendly tile, and everything else gets the move tile.
						if ((oScript && oScript.IsEnemy) || dInfo) {
							if(pInfo) phylacteryOccupied = true;
							index = gPathIndexEnemy;
						}
						else if (oScript) {
							index = gPathIndexFriendly;
						}
						cTile = GetTileFromPool(index);
						if (cTile != null) {
							cTile.tileObject.transform.position = new Vector3(cTileObj.position.x, PathTile[index].transform.position.y, cTileObj.position.z);
							cTile.tileObject.transform.rotation = cTileObj.rotation;
							cTile.tileObject.transform.parent = IndicatorLayer;
							cTile.tileObject.active = true;
							cTile.tileObject.name = "PathTile_" + n;
							cTile.inUse = true;
						}
					}
				}
			}
		}
		float fTempt; fTempt = default(float);
		// Swapping between red and white glow carries normalizedTime across, so the cycle
		// continues from the same point. With no entity drawn the glow returns to white.
		if(phylacteryOccupied && !gPhylactery.animation.IsPlaying("Glowing Phylactery Red")) {
			fTempt = gPhylactery.animation["Glowing Phylactery White"].normalizedTime;
			gPhylactery.animation.Play("Glowing Phylactery Red");
			gPhylactery.animation["Glowing Phylactery Red"].normalizedTime = fTempt;
		}
		else if(!phylacteryOccupied && !gPhylactery.animation.IsPlaying("Glowing Phylactery White")) {
			fTempt = gPhylactery.animation["Glowing Phylactery Red"].normalizedTime;
			gPhylactery.animation.Play("Glowing Phylactery White");
			gPhylactery.animation["Glowing Phylactery White"].normalizedTime = fTempt;
		}
	}
	
	/// <summary>
	/// Overridden to do nothing, so deaths routed here drop no gold.
	/// </summary>
	public override void CheckForGoldDrop (EntityInfo entityInfo) {
		return;
	}
	
	public override void KillEntity (Transform deadEntity) {
		EntityInfo killed;
		killed = (EntityInfo)deadEntity.GetComponent(typeof(EntityInfo));
		int n;
		n = default(int);
		if (killed) {
			// Status effects are cleared for every killed entity, but only non-enemy deaths are
			// handled further.
			killed.RemoveAllStatusEffects();
			if ((!killed.IsEnemy)) {
				bool bEscort; bEscort = false;
				// The escort's death clears gEscort and is remembered for the message choice
				// below.
				if((deadEntity == gEscort)) {
					bEscort = true;
					gEscort = null;
				}
				myGUI.AddMessage((killed.stats.entityName + " has died!"), Color.red);
				bool bGameOver;
				bGameOver = true;
				// Any player with health above 0 keeps the game going.
				for (n = 0; n < gPlayerList.length; n++) {
					EntityInfo eInfo;
					eInfo = (EntityInfo)((Transform)gPlayerList[n]).GetComponent(typeof(EntityInfo));
					if ((eInfo.getHealth() > 0)) {
						bGameOver = false;
					}
				}
				// The all-dead check takes precedence. The local bGameOver only picks that
				// message, while the this.bGameOver field is set only in the reset-on-death and
				// escort branches.
				if ((bGameOver)) {
					myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DungeonMaster, 85), true);
				}
				else if(this.bResetOnDeath) {
					this.bGameOver = true;
					myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DungeonMaster, 86), true);
				}
				else if(bEscort) {
					this.bGameOver = true;
					myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DungeonMaster, 96), true);
				}
			}
		}
	}
}
