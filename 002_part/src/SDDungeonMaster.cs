/*
 * Extends the base dungeon master with scene start-up and attack resolution. Start walks the door,
 * player, enemy and chest lists, calling EnableNodeAtPosition with false on the tiles they hold,
 * then optionally begins an event and selects the first player. PrepareAttack turns targets to
 * face the attacker. FinalizeAttack rolls the main hit, applies damage and status, and hands
 * shaped attacks to FinalizeAoEAttack, which resolves every marker in gAoEArray. These methods
 * share the gAoEArray, gEntity, gSelection, gActiveTrap, myGUI and damage-stat fields. LandInfo is
 * a serializable position and rotation pair.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class SDDungeonMaster : DungeonMaster
{
	public SDDungeonMaster() {}

	public override void Start()
	{
		// The cursor object is hidden only when console controls are off and a cursor is assigned.
		if (!bConsoleControls && gCursor)
		{
			gCursor.gameObject.active = false;
		}
		// bStartOver stays false while the node grid is being set up and is set true only after
		// every list has been processed.
		bStartOver = false;
		// CameraFadeAdd can yield a missing texture, so the existing fade is fetched instead;
		// later code assumes cameraTexture is usable.
		cameraTexture = iTween.CameraFadeAdd();
		if (!cameraTexture)
		{
			cameraTexture = iTween.GetCameraFade();
		}
		// Without a chapter intro the fade overlay starts fully transparent (alpha 0), so the
		// scene is visible at once.
		if (!bDoChapterIntro)
		{
			cameraTexture.guiTexture.color = new UnityEngine.Color(0, 0, 0, 0);
		}
		int index = default(int);
		Vector3 tilePosition = default(Vector3);
		EntityInfo entityInfo = null;
		// Doors that start open are opened again through OpenDoor(false) to bring them into line
		// with their state; closed doors pass their tile to EnableNodeAtPosition with no entity.
		for (index = 0; index < gDoorList.length; index++)
		{
			// The lists are untyped, so each item is coerced to the expected type before the cast.
			object item = gDoorList[index];
			if (!(item is DynamicInfo))
			{
				item = RuntimeServices.Coerce(item, typeof(DynamicInfo));
			}
			DynamicInfo dynamicInfo = (DynamicInfo)item;
			tilePosition = dynamicInfo.GetTile().transform.position;
			DoorInfo doorInfo = dynamicInfo.gameObject.GetComponent(typeof(DoorInfo)) as DoorInfo;
			if (doorInfo)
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
			SecretDoorInfo secretDoorInfo = dynamicInfo.gameObject.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo;
			if (secretDoorInfo)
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
		// Each player's own tile is passed to EnableNodeAtPosition together with that player's
		// EntityInfo.
		for (; index < gPlayerList.length; index++)
		{
			object playerItem = gPlayerList[index];
			if (!(playerItem is Transform))
			{
				playerItem = RuntimeServices.Coerce(playerItem, typeof(Transform));
			}
			Transform playerTransform = (Transform)playerItem;
			entityInfo = playerTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
			UnityEngine.Debug.Log("Getting Player: " + index + ", " + entityInfo);
			tilePosition = entityInfo.GetTile().transform.position;
			EnableNodeAtPosition(tilePosition, false, 4, entityInfo);
		}
		SDEntityInfo sDEntityInfo = null;
		TileInfo tileInfo = null;
		// Enemies with SDEntityInfo cover several tiles listed in gTileArray. Airborne ones mark
		// none of them, and grounded ones skip water tiles. Every other enemy marks only its
		// single tile. An SDEntityInfo enemy is expected to also carry SDEnemyBehavior, since
		// bAirborne is read without a check.
		for (index = 0; index < gEnemyList.length; index++)
		{
			object enemyItem = gEnemyList[index];
			if (!(enemyItem is Transform))
			{
				enemyItem = RuntimeServices.Coerce(enemyItem, typeof(Transform));
			}
			Transform enemyTransform = (Transform)enemyItem;
			entityInfo = enemyTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
			sDEntityInfo = enemyTransform.GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
			if (sDEntityInfo)
			{
				SDEnemyBehavior sDEnemyBehavior = enemyTransform.GetComponent(typeof(SDEnemyBehavior)) as SDEnemyBehavior;
				if (!sDEnemyBehavior.bAirborne)
				{
					int tileIndex = 0;
					for (; tileIndex < sDEntityInfo.gTileArray.Length; tileIndex++)
					{
						tilePosition = sDEntityInfo.gTileArray[tileIndex].position;
						tileInfo = sDEntityInfo.gTileArray[tileIndex].GetComponent(typeof(TileInfo)) as TileInfo;
						if (tileInfo && !tileInfo.bWater)
						{
							EnableNodeAtPosition(tilePosition, false, 4, entityInfo);
						}
					}
				}
			}
			else
			{
				tilePosition = entityInfo.GetTile().transform.position;
				EnableNodeAtPosition(tilePosition, false, 4, entityInfo);
			}
			EnemyBehavior enemyBehavior = enemyTransform.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
			if (enemyBehavior)
			{
				// The player list is converted to a Transform array for each enemy so it can check
				// its targets.
				enemyBehavior.CheckEnemyTargets((Transform[])gPlayerList.ToBuiltin(typeof(Transform)), false);
			}
		}
		for (index = 0; index < gChestList.length; index++)
		{
			object chestItem = gChestList[index];
			if (!(chestItem is DynamicInfo))
			{
				chestItem = RuntimeServices.Coerce(chestItem, typeof(DynamicInfo));
			}
			DynamicInfo chestInfo = (DynamicInfo)chestItem;
			tilePosition = chestInfo.GetTile().transform.position;
			EnableNodeAtPosition(tilePosition, false, 4, null);
		}
		// The start event fires only on a fresh game that has no chapter intro.
		if (eventAtStart && !gameWasLoaded && !bDoChapterIntro)
		{
			myGUI.BeginEvent(eventToTrigger);
		}
		bStartOver = true;
		bFirstLoop = true;
		CheckForFreeMove(false);
		// Selecting the first player runs as a coroutine, so it may finish after Start has
		// returned and bInitialSetup is already false.
		if (gPlayerList.length > 0)
		{
			object firstPlayer = gPlayerList[0];
			if (!(firstPlayer is Transform))
			{
				firstPlayer = RuntimeServices.Coerce(firstPlayer, typeof(Transform));
			}
			StartCoroutine_Auto(setEntity((Transform)firstPlayer, true));
		}
		bInitialSetup = false;
	}

	/// <summary>
	/// Does nothing without a source that has EntityInfo. Targets with SDEntityInfo, and the
	/// attacker itself, are never rotated.
	/// </summary>
	public override void PrepareAttack(Transform sourceObj, Transform targetObj)
	{
		if (!sourceObj)
		{
			return;
		}
		EntityInfo entityInfo = sourceObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
		EntityInfo entityInfo2 = null;
		SDEntityInfo sDEntityInfo = null;
		Vector3 lookTarget = default(Vector3);
		if (!entityInfo)
		{
			return;
		}
		if (targetObj)
		{
			entityInfo2 = targetObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
			sDEntityInfo = targetObj.GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
			if (!sDEntityInfo && entityInfo2 && entityInfo2 != entityInfo)
			{
				float x = entityInfo.transform.position.x;
				float y = entityInfo2.transform.position.y;
				Vector3 position = entityInfo.transform.position;
				// The look point takes the attacker's x and z but the target's own y, so the
				// target turns only about its vertical axis over 0.5 seconds.
				lookTarget = new Vector3(x, y, position.z);
				iTween.LookTo(entityInfo2.gameObject, lookTarget, 0.5f);
			}
		}
		// The marker array is read from last to first.
		int index = gAoEArray.length - 1;
		while (index >= 0)
		{
			object item = gAoEArray[index];
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			Transform aoeMarker = (Transform)item;
			// A marker's world position is mapped to tile coordinates as (-z/10, x/10). For
			// example, a marker at x=30, z=-20 reads tile (2, 3).
			Transform markerTile = getTileAtPosition(new Vector2(-aoeMarker.position.z / 10, aoeMarker.position.x / 10));
			Transform entity = (markerTile.GetComponent(typeof(TileInfo)) as TileInfo).getEntity();
			if (entity != null)
			{
				entityInfo2 = entity.GetComponent(typeof(EntityInfo)) as EntityInfo;
				sDEntityInfo = entity.GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
				// Only entities on the opposite side from the attacker turn toward it.
				if (!sDEntityInfo && entityInfo2 && entityInfo2 != entityInfo && entityInfo2.IsEnemy != entityInfo.IsEnemy)
				{
					lookTarget = new Vector3(entityInfo.transform.position.x, entityInfo2.transform.position.y, entityInfo.transform.position.z);
					iTween.LookTo(entityInfo2.gameObject, lookTarget, 0.5f);
				}
			}
			index--;
		}
	}

	/// <summary>
	/// Resolves the main hit of the current attack of gEntity. Input is unblocked at the end on
	/// every path, including when there is no target.
	/// </summary>
	public override void FinalizeAttack(Transform targetObj)
	{
		if (gEntity && targetObj)
		{
			EntityInfo entityInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
			EntityInfo entityInfo2 = targetObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
			SDEntityInfo sDEntityInfo = targetObj.GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
			bool isSDTarget = false;
			DestructableInfo destructableInfo = targetObj.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
			if (entityInfo && (entityInfo2 || destructableInfo))
			{
				attackStats currentAttack = entityInfo.getCurrentAttack();
				int attackAccuracy = currentAttack.attackAccuracy;
				// Random.Range with int arguments returns 0 to 99. A hit needs roll >= 100 -
				// accuracy, so accuracy 75 hits on rolls 25 to 99, which is 75 of the 100 values.
				int roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
				bool isHit = roll >= 100 - attackAccuracy;
				if (sDEntityInfo)
				{
					isSDTarget = true;
				}
				// Destructables are always hit and take durability damage instead of normal
				// damage.
				if (isHit || destructableInfo)
				{
					if (currentAttack.impactEffect != null)
					{
						// The effect spawns at gSelection when set, otherwise at the target, and
						// keeps the prefab's own height.
						UnityEngine.Object.Instantiate(currentAttack.impactEffect, new Vector3((!(gSelection != null)) ? targetObj.position.x : gSelection.position.x, currentAttack.impactEffect.transform.position.y, (!(gSelection != null)) ? targetObj.position.z : gSelection.position.z), currentAttack.impactEffect.transform.rotation);
					}
					if (destructableInfo)
					{
						StartCoroutine_Auto(destructableInfo.TakeDurabilityDamage());
					}
					else
					{
						// Bonus damage is zero while a trap is the active attacker.
						int bonusDamage = (!gActiveTrap) ? entityInfo.GetBonusDamage() : 0;
						if (currentAttack.damageMax > 0)
						{
							// Half the bonus is added to the minimum using integer division, and
							// the full bonus to the maximum. For example, a 4 to 8 attack with
							// bonus 5 becomes 6 to 13.
							int minDamage = currentAttack.damageMin + bonusDamage / 2;
							int maxDamage = currentAttack.damageMax + bonusDamage;
							// The x component of the result is used as the amount shown, counted
							// in the stats and applied.
							Vector2 damageResult = entityInfo2.ModifyDamage(minDamage, maxDamage, currentAttack.healing, (!gActiveTrap) ? entityInfo.IsEnemy : true);
							entityInfo2.AddOverheadParticle(damageResult.x.ToString(), (!currentAttack.healing) ? UnityEngine.Color.red : UnityEngine.Color.green);
							myGUI.AddHitMessage(entityInfo.stats.entityName, entityInfo2.stats.entityName, currentAttack.attackName, currentAttack.attackColor, damageResult, currentAttack.healing);
							if (entityInfo2.IsEnemy)
							{
								statDamageDealt += (int)damageResult.x;
							}
							else if (currentAttack.healing)
							{
								statDamageHealed += (int)damageResult.x;
							}
							else
							{
								statDamageTaken += (int)damageResult.x;
							}
							// Healing is applied as negative damage.
							entityInfo2.TakeDamage((int)((!currentAttack.healing) ? damageResult.x : (0f - damageResult.x)), !currentAttack.impactEffect);
							ForceDisplayStats();
						}
						int hitChance = currentAttack.statusEffect.hitChance;
						roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
						if (roll >= 100 - hitChance)
						{
							// The status strength is the bonus times 0.66, truncated, so bonus 5
							// gives 3.
							StatusEffect statusEffect = new StatusEffect(currentAttack.statusEffect, (int)(bonusDamage * 0.66f));
							entityInfo2.AddStatusEffect(statusEffect, entityInfo);
						}
					}
					// isSDTarget is true exactly when sDEntityInfo is present, so the area
					// follow-up runs only for targets without SDEntityInfo.
					if (!sDEntityInfo || !isSDTarget)
					{
						FinalizeAoEAttack(currentAttack, entityInfo);
					}
				}
				else
				{
					// Reaching this branch means there was no destructable, so the outer check
					// guarantees entityInfo2 is present here.
					if (Application.platform == RuntimePlatform.IPhonePlayer && entityInfo2 && entityInfo2.IsEnemy && entityInfo2.getHealth() == 1)
					{
						GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100f);
					}
					entityInfo2.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ATTACK_FX, 54), UnityEngine.Color.white);
					myGUI.AddMissMessage(entityInfo.stats.entityName, entityInfo2.stats.entityName, currentAttack.attackName, currentAttack.attackColor);
					entityInfo2.BlockDamage();
					if (!sDEntityInfo || !isSDTarget)
					{
						FinalizeAoEAttack(currentAttack, entityInfo);
					}
				}
			}
		}
		myGUI.BlockInput(false);
		gBlockInput = false;
	}

	/// <summary>
	/// Returns at once for Single, Self and Charge shapes. Every other shape rebuilds its area with
	/// GetSpecialAttackArea and then rolls each covered entity separately.
	/// </summary>
	public override void FinalizeAoEAttack(attackStats attack, EntityInfo sourceScript)
	{
		int roll = default(int);
		bool success = default(bool);
		switch (attack.attackShape)
		{
		case AttackShapes.Single:
		case AttackShapes.Self:
		case AttackShapes.Charge:
			return;
		}
		GetSpecialAttackArea(sourceScript);
		bool hitSDEntity = false;
		// The length guard keeps the index in range if gAoEArray shrinks during the loop.
		for (int aoeIndex = gAoEArray.length - 1; aoeIndex >= 0 && gAoEArray.length > aoeIndex; aoeIndex--)
		{
			// Once an SDEntityInfo entity has been reached, that entity is still resolved, but no
			// further markers are processed.
			if (hitSDEntity)
			{
				break;
			}
			object item = gAoEArray[aoeIndex];
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			Transform aoeMarker = (Transform)item;
			Transform markerTile = getTileAtPosition(new Vector2(-aoeMarker.position.z / 10, aoeMarker.position.x / 10));
			Transform entity = (markerTile.GetComponent(typeof(TileInfo)) as TileInfo).getEntity();
			if (entity != null)
			{
				EntityInfo entityInfo = entity.GetComponent(typeof(EntityInfo)) as EntityInfo;
				SDEntityInfo sDEntityInfo = entity.GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
				if (sDEntityInfo)
				{
					hitSDEntity = true;
				}
				// Entities are skipped unless the effect applies to them. Enemy attacks hit
				// non-enemies, player attacks hit enemies, and player heals affect players. Enemy
				// heals affect no one.
				if (!(entityInfo != null) || !(sourceScript.IsEnemy && !entityInfo.IsEnemy && !attack.healing || (!sourceScript.IsEnemy && entityInfo.IsEnemy && !attack.healing) || (!sourceScript.IsEnemy && !entityInfo.IsEnemy && attack.healing)))
				{
					continue;
				}
				roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
				success = roll >= 100 - attack.aoeStats.aoeSuccessChance;
				if (success)
				{
					if (attack.impactEffect != null)
					{
						UnityEngine.Object.Instantiate(attack.impactEffect, new Vector3(entity.position.x, attack.impactEffect.transform.position.y, entity.position.z), entity.rotation);
					}
					int bonusDamage = (!gActiveTrap) ? sourceScript.GetBonusDamage() : 0;
					if (attack.damageMax > 0)
					{
						int minDamage = attack.damageMin + bonusDamage / 2;
						// Both bounds are scaled by aoeDamageModifier as a percentage using
						// integer math. For example, 6 to 13 at 50 becomes 3 to 6.
						minDamage = minDamage * attack.aoeStats.aoeDamageModifier / 100;
						int maxDamage = attack.damageMax + bonusDamage;
						maxDamage = maxDamage * attack.aoeStats.aoeDamageModifier / 100;
						Vector2 damageResult = entityInfo.ModifyDamage(minDamage, maxDamage, attack.healing, sourceScript.IsEnemy);
						entityInfo.AddOverheadParticle(damageResult.x.ToString(), (!attack.healing) ? UnityEngine.Color.red : UnityEngine.Color.green);
						myGUI.AddHitMessage(sourceScript.stats.entityName, entityInfo.stats.entityName, attack.attackName, attack.attackColor, damageResult, attack.healing);
						// Unlike the main hit, the second TakeDamage argument is always false
						// here.
						entityInfo.TakeDamage((int)((!attack.healing) ? damageResult.x : (0f - damageResult.x)), false);
					}
					if (attack.aoeStats.aoeAppliesStatus)
					{
						int hitChance = attack.statusEffect.hitChance;
						roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
						success = roll >= 100 - hitChance;
						if (success)
						{
							// Bonus divided by 1.5 and truncated, roughly matching the 0.66 factor
							// used for the main hit.
							StatusEffect statusEffect = new StatusEffect(attack.statusEffect, (int)(bonusDamage / 1.5f));
							entityInfo.AddStatusEffect(statusEffect, sourceScript);
						}
					}
				}
				else
				{
					// An area miss shows the miss text and a message, but does not call
					// BlockDamage.
					if (Application.platform == RuntimePlatform.IPhonePlayer && entityInfo && entityInfo.IsEnemy && entityInfo.getHealth() == 1)
					{
						GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100f);
					}
					entityInfo.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ATTACK_FX, 54), UnityEngine.Color.white);
					myGUI.AddMissMessage(sourceScript.stats.entityName, entityInfo.stats.entityName, attack.attackName, attack.attackColor);
				}
			}
		}
	}
}

/// <summary>
/// A plain serializable pair of position and rotation vectors with no behaviour of its own.
/// </summary>
[System.Serializable]
public class LandInfo
{
	public Vector3 position;
	
	public Vector3 rotation;

	public LandInfo() {}
}
