/*
 * Resolves combat turns on the dungeon grid: PrepareAttack turns targets to face the attacker,
 * FinalizeAttack rolls the hit and applies damage or healing, then passes the attack to
 * FinalizeAoEAttack for the surrounding tiles. CheckForAndApplyStatusDamage then adds status
 * effects from the attack, from the target's armor and from the acting player's weapon. Each hit
 * or status chance is an integer roll of 0 to 99 compared with 100 minus a percentage. The methods
 * share DungeonMaster state, chiefly gEntity as the acting entity, gAoEArray as the affected
 * tiles, gActiveTrap, myGUI and the damage counters. Move-path tiles are recycled through
 * gMoveTilePool by GetTileFromPool and ReturnTileToPool.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

public partial class DungeonMaster : MonoBehaviour
{
	/// <summary>
	/// Turns the given target, then each opposing occupant of a tile in gAoEArray, to face the
	/// source over 0.5 seconds; nothing happens without a source EntityInfo.
	/// </summary>
	public virtual void PrepareAttack(Transform sourceObj, Transform targetObj)
	{
		if (sourceObj)
		{
			EntityInfo sourceInfo = (EntityInfo)sourceObj.GetComponent(typeof(EntityInfo));
			EntityInfo targetInfo = null;
			Vector3 lookTarget = default(Vector3);
			if (sourceInfo)
			{
				if (targetObj)
				{
					targetInfo = (EntityInfo)targetObj.GetComponent(typeof(EntityInfo));
					if (targetInfo && targetInfo != sourceInfo)
					{
						// The look point takes the source's x and z but the target's own y, so the
						// target turns only around the vertical axis to face the source.
						float lookX = sourceInfo.transform.position.x;
						float lookY = targetInfo.transform.position.y;
						Vector3 sourcePosition = sourceInfo.transform.position;
						lookTarget = new Vector3(lookX, lookY, sourcePosition.z);
						iTween.LookTo(targetInfo.gameObject, lookTarget, 0.5f);
					}
				}
				// Walks gAoEArray from the end; only occupants on the other side from the source
				// are turned, so allies inside the area stay still.
				for (int index = gAoEArray.length - 1; index >= 0; index--)
				{
					var aoeTile = (Transform)gAoEArray[index];
					// World positions map to grid coordinates as (-z/10, x/10): a tile at x 30, z
					// -20 is looked up at (2, 3).
					var tile = getTileAtPosition(new Vector2(0f - aoeTile.position.z / 10f, aoeTile.position.x / 10f));
					Transform entity = ((TileInfo)tile.GetComponent(typeof(TileInfo))).getEntity();
					if (entity != null)
					{
						targetInfo = (EntityInfo)entity.GetComponent(typeof(EntityInfo));
						if (targetInfo && targetInfo != sourceInfo && targetInfo.IsEnemy != sourceInfo.IsEnemy)
						{
							float lookX = sourceInfo.transform.position.x;
							float lookY = targetInfo.transform.position.y;
							Vector3 sourcePosition = sourceInfo.transform.position;
							lookTarget = new Vector3(lookX, lookY, sourcePosition.z);
							iTween.LookTo(targetInfo.gameObject, lookTarget, 0.5f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies a trap's attack to targetObj with no accuracy roll for the damage; only the status
	/// effect is rolled. Both components must be present, as neither is checked for null.
	/// </summary>
	public virtual void FinalizeTrapAttack(Transform trapObj, Transform targetObj)
	{
		var trapObjectInfo = (TrapObjectInfo)trapObj.GetComponent(typeof(TrapObjectInfo));
		attackStats trapAttack = trapObjectInfo.trapAttack;
		var entityInfo = (EntityInfo)targetObj.GetComponent(typeof(EntityInfo));
		if (trapAttack.damageMax > 0)
		{
			int damageMin = trapAttack.damageMin;
			int damageMax = trapAttack.damageMax;
			// ModifyDamage returns a Vector2 whose x is the applied amount; that x is shown,
			// logged and added to statDamageTaken before TakeDamage uses it.
			var damageResult = entityInfo.ModifyDamage(damageMin, damageMax, false, true, true);
			entityInfo.AddOverheadParticle(damageResult.x.ToString(), Color.red);
			myGUI.AddHitMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.GUI_CORE, 56), entityInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ENEMY_SKILLS, trapAttack.attackNameID), trapAttack.attackColor, damageResult, false);
			statDamageTaken = (int)(statDamageTaken + damageResult.x);
			entityInfo.TakeDamage((int)damageResult.x, false);
		}
		int hitChance = trapAttack.statusEffect.hitChance;
		// Random.Range with int arguments yields 0 to 99, so the effect lands with hitChance
		// percent odds: hitChance 25 applies on rolls 75 to 99.
		int roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
		if (!(roll < 100 - hitChance))
		{
			var statusEffect = new StatusEffect(trapAttack.statusEffect, 0);
			entityInfo.AddStatusEffect(statusEffect, null);
			statusEffect = null;
		}
		// Runs even when the trap dealt no damage.
		ForceDisplayStats();
	}

	/// <summary>
	/// Resolves the current attack of gEntity against targetObj, which may be an entity or a
	/// destructable; input is unblocked at the end on every path, including when either object is
	/// missing.
	/// </summary>
	public virtual void FinalizeAttack(Transform targetObj)
	{
		Vector2 damageResult = default(Vector2);
		if (gEntity && targetObj)
		{
			var sourceInfo = (EntityInfo)gEntity.GetComponent(typeof(EntityInfo));
			var targetInfo = (EntityInfo)targetObj.GetComponent(typeof(EntityInfo));
			var destructableInfo = (DestructableInfo)targetObj.GetComponent(typeof(DestructableInfo));
			if (sourceInfo && (targetInfo || destructableInfo))
			{
				var attack = sourceInfo.getCurrentAttack();
				int attackAccuracy = attack.attackAccuracy;
				int roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
				// With attackAccuracy 70, rolls 30 to 99 hit, a 70 percent chance; accuracy 100 or
				// more always hits and 0 never does.
				bool hit = roll >= 100 - attackAccuracy;
				// The tutorial attack forces one guaranteed player hit and clears the flag so it
				// applies only once.
				if (bTutorialAttack && bPlayerTurn)
				{
					bTutorialAttack = false;
					hit = true;
				}
				// Destructables are always hit, which also means the miss branch below only runs
				// with a non-null targetInfo.
				if (hit || destructableInfo)
				{
					if (attack.impactEffect != null)
					{
						// The effect spawns at gSelection when set, otherwise at the target, and
						// keeps the prefab's own height and rotation.
						UnityEngine.Object.Instantiate(attack.impactEffect, new Vector3(gSelection != null ? gSelection.position.x : targetObj.position.x, attack.impactEffect.transform.position.y, (!(gSelection != null)) ? targetObj.position.z : gSelection.position.z), attack.impactEffect.transform.rotation);
					}
					if (destructableInfo)
					{
						StartCoroutine_Auto(destructableInfo.TakeDurabilityDamage());
					}
					else
					{
						// Bonus damage is dropped while gActiveTrap is set, and that damage is
						// then treated as enemy damage in ModifyDamage.
						int bonusDamage = (!gActiveTrap) ? sourceInfo.GetBonusDamage() : 0;
						if (attack.damageMax > 0)
						{
							// Only half the bonus, truncated, raises the minimum: damageMin 4,
							// damageMax 8 and bonus 5 give a range of 6 to 13.
							int minDamage = attack.damageMin + bonusDamage / 2;
							int maxDamage = attack.damageMax + bonusDamage;
							damageResult = targetInfo.ModifyDamage(minDamage, maxDamage, attack.healing, (!gActiveTrap) ? sourceInfo.IsEnemy : true);
							targetInfo.AddOverheadParticle(damageResult.x.ToString(), (!attack.healing) ? Color.red : Color.green);
							if (sourceInfo.IsEnemy)
							{
								myGUI.AddHitMessage(sourceInfo.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ENEMY_SKILLS, attack.attackNameID), attack.attackColor, damageResult, attack.healing);
							}
							else
							{
								myGUI.AddHitMessage(sourceInfo.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.PC_SKILLS, attack.attackNameID), attack.attackColor, damageResult, attack.healing);
							}
							// Damage to enemies counts as dealt, healing of non-enemies as healed
							// and any other hit on a non-enemy as taken.
							if (targetInfo.IsEnemy)
							{
								statDamageDealt = (int)(statDamageDealt + damageResult.x);
							}
							else if (attack.healing)
							{
								statDamageHealed = (int)(statDamageHealed + damageResult.x);
							}
							else
							{
								statDamageTaken = (int)(statDamageTaken + damageResult.x);
							}
							// Healing is passed to TakeDamage as a negative amount; the second
							// argument is true only when the attack has no impact effect.
							int amount = (int)((!attack.healing) ? damageResult.x : (0f - damageResult.x));
							targetInfo.TakeDamage(amount, !attack.impactEffect);
							ForceDisplayStats();
						}
						// Runs even when damageMax is 0, in which case damageDealt is 0 from the
						// default damageResult.
						CheckForAndApplyStatusDamage(attack, (int)damageResult.x, sourceInfo, targetInfo, false);
					}
					// Area damage follows the primary target on both hit and miss.
					FinalizeAoEAttack(attack, sourceInfo);
				}
				else
				{
					// On iPhone only, missing an enemy left with 1 health reports this achievement
					// once; the PlayerPrefs flag prevents repeats.
					if (Application.platform == RuntimePlatform.IPhonePlayer && targetInfo && targetInfo.IsEnemy && targetInfo.getHealth() == 1 && !PlayerPrefsScript.GetBool("ACHIEVEMENT_SwingAndMiss"))
					{
						PlayerPrefsScript.SetBool("ACHIEVEMENT_SwingAndMiss", true);
						GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100f);
					}
					targetInfo.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.GUI_CORE, 54), Color.white);
					if (sourceInfo.IsEnemy)
					{
						myGUI.AddMissMessage(sourceInfo.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ENEMY_SKILLS, attack.attackNameID), attack.attackColor);
					}
					else
					{
						myGUI.AddMissMessage(sourceInfo.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.PC_SKILLS, attack.attackNameID), attack.attackColor);
					}
					targetInfo.BlockDamage();
					FinalizeAoEAttack(attack, sourceInfo);
				}
			}
		}
		// Runs whether or not the attack resolved, so the GUI and gBlockInput are always released.
		myGUI.BlockInput(false);
		gBlockInput = false;
	}

	/// <summary>
	/// Applies the attack to each eligible occupant of the area tiles, rolling aoeSuccessChance
	/// separately per target; single, self and charge shapes have no area and return at once.
	/// </summary>
	public virtual void FinalizeAoEAttack(attackStats attack, EntityInfo sourceScript)
	{
		Vector2 damageResult = default(Vector2);
		switch (attack.attackShape)
		{
		case AttackShapes.Single:
		case AttackShapes.Self:
		case AttackShapes.Charge:
			return;
		}
		// gAoEArray is read after this call for the source, and the extra length check in the loop
		// stops it if the array shrinks while damage is applied.
		GetSpecialAttackArea(sourceScript);
		for (int index = gAoEArray.length - 1; index >= 0 && gAoEArray.length > index; index--)
		{
			var aoeTile = (Transform)gAoEArray[index];
			var tile = getTileAtPosition(new Vector2(0f - aoeTile.position.z / 10f, aoeTile.position.x / 10f));
			Transform occupant = ((TileInfo)tile.GetComponent(typeof(TileInfo))).getEntity();
			if (!(occupant != null))
			{
				continue;
			}
			EntityInfo targetInfo = (EntityInfo)occupant.GetComponent(typeof(EntityInfo));
			// Enemies hurt players, players hurt enemies and players heal players; other pairs are
			// skipped, so an enemy healing attack affects no one here.
			if (targetInfo != null && ((sourceScript.IsEnemy && !targetInfo.IsEnemy && !attack.healing) || (!sourceScript.IsEnemy && targetInfo.IsEnemy && !attack.healing) || (!sourceScript.IsEnemy && !targetInfo.IsEnemy && attack.healing)))
			{
				int roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
				if (!(roll < 100 - attack.aoeStats.aoeSuccessChance))
				{
					if (attack.impactEffect != null)
					{
						UnityEngine.Object.Instantiate(attack.impactEffect, new Vector3(occupant.position.x, attack.impactEffect.transform.position.y, occupant.position.z), occupant.rotation);
					}
					int bonusDamage = (!gActiveTrap) ? sourceScript.GetBonusDamage() : 0;
					if (attack.damageMax > 0)
					{
						int minDamage = attack.damageMin + bonusDamage / 2;
						// The area modifier is a percentage applied after the bonus: a range of 6
						// to 13 at modifier 50 becomes 3 to 6 with integer division.
						minDamage = minDamage * attack.aoeStats.aoeDamageModifier / 100;
						int maxDamage = attack.damageMax + bonusDamage;
						maxDamage = maxDamage * attack.aoeStats.aoeDamageModifier / 100;
						damageResult = targetInfo.ModifyDamage(minDamage, maxDamage, attack.healing, sourceScript.IsEnemy);
						targetInfo.AddOverheadParticle(damageResult.x.ToString(), (!attack.healing) ? Color.red : Color.green);
						if (sourceScript.IsEnemy)
						{
							myGUI.AddHitMessage(sourceScript.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ENEMY_SKILLS, attack.attackNameID), attack.attackColor, damageResult, attack.healing);
						}
						else
						{
							myGUI.AddHitMessage(sourceScript.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.PC_SKILLS, attack.attackNameID), attack.attackColor, damageResult, attack.healing);
						}
						targetInfo.TakeDamage((int)((!attack.healing) ? damageResult.x : (0f - damageResult.x)), false);
					}
					// Passing isAoE true means the attack's own effect applies only when
					// aoeAppliesStatus is set, though the weapon stage still runs.
					CheckForAndApplyStatusDamage(attack, (int)damageResult.x, sourceScript, targetInfo, true);
				}
				else
				{
					if (Application.platform == RuntimePlatform.IPhonePlayer && targetInfo && targetInfo.IsEnemy && targetInfo.getHealth() == 1 && !PlayerPrefsScript.GetBool("ACHIEVEMENT_SwingAndMiss"))
					{
						PlayerPrefsScript.SetBool("ACHIEVEMENT_SwingAndMiss", true);
						GameCenterBinding.reportAchievement("Swing_and_a_Miss...", 100f);
					}
					targetInfo.AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.GUI_CORE, 54), Color.white);
					if (sourceScript.IsEnemy)
					{
						myGUI.AddMissMessage(sourceScript.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ENEMY_SKILLS, attack.attackNameID), attack.attackColor);
					}
					else
					{
						myGUI.AddMissMessage(sourceScript.stats.entityName, targetInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.PC_SKILLS, attack.attackNameID), attack.attackColor);
					}
				}
			}
		}
		// Reported once on iPhone after the loop when gAoECounter is at least 2.
		if (Application.platform == RuntimePlatform.IPhonePlayer && gAoECounter >= 2 && !PlayerPrefsScript.GetBool("ACHIEVEMENT_MassMurder"))
		{
			PlayerPrefsScript.SetBool("ACHIEVEMENT_MassMurder", true);
			GameCenterBinding.reportAchievement("Mass_Murder", 100f);
		}
	}

	/// <summary>
	/// Scales damage by difficulty: levels 0 and 1 favor players, 2 and 3 favor enemies, and other
	/// values return damage unchanged. At difficulty 1, 10 enemy damage becomes 8 and 10 player
	/// damage becomes 11.
	/// </summary>
	public virtual int ModifyDamageForDifficulty(int damage, bool sourceIsEnemy)
	{
		if (PlayerPrefsScript.difficulty == 0)
		{
			damage = ((!sourceIsEnemy) ? UnityBuiltins.parseInt(Mathf.Round(damage * 1.3f)) : UnityBuiltins.parseInt(Mathf.Round(damage * 0.5f)));
		}
		else if (PlayerPrefsScript.difficulty == 1)
		{
			damage = ((!sourceIsEnemy) ? UnityBuiltins.parseInt(Mathf.Round(damage * 1.1f)) : UnityBuiltins.parseInt(Mathf.Round(damage * 0.8f)));
		}
		else if (PlayerPrefsScript.difficulty == 2)
		{
			damage = ((!sourceIsEnemy) ? UnityBuiltins.parseInt(Mathf.Round(damage * 0.8f)) : UnityBuiltins.parseInt(Mathf.Round(damage * 1.1f)));
		}
		else if (PlayerPrefsScript.difficulty == 3)
		{
			damage = ((!sourceIsEnemy) ? UnityBuiltins.parseInt(Mathf.Round(damage * 0.5f)) : UnityBuiltins.parseInt(Mathf.Round(damage * 1.3f)));
		}
		return damage;
	}

	/// <summary>
	/// Applies status effects in two independent stages, the attack's own effect on the target and
	/// then the effect of the weapon equipped by gEntity, and returns true only when a weapon boost
	/// is newly added.
	/// </summary>
	public virtual bool CheckForAndApplyStatusDamage(attackStats attack, int damageDealt, EntityInfo sourceEntityInfo, EntityInfo targetEntityInfo, bool isAoE)
	{
		int bonusDamage = default(int);
		PlayerInfo playerInfo = null;
		if (!isAoE || (isAoE && attack.aoeStats.aoeAppliesStatus))
		{
			int hitChance = attack.statusEffect.hitChance;
			int roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
			bool applies = roll >= 100 - hitChance;
			// bonusDamage is set only inside this stage, so when an area attack skips it the
			// weapon stage sees 0 until DOUBLEATTACK reads it again.
			bonusDamage = sourceEntityInfo.GetBonusDamage();
			DungeonItem armor = null;
			playerInfo = (PlayerInfo)targetEntityInfo.transform.GetComponent(typeof(PlayerInfo));
			if (playerInfo)
			{
				armor = playerInfo.GetEquippedArmor();
				// Armor of the same status type replaces the roll and inverts it, so its hitChance
				// is the chance to resist: at 30 the effect still lands on rolls 0 to 69.
				if (armor.statusEffect.statusType == attack.statusEffect.statusType)
				{
					hitChance = armor.statusEffect.hitChance;
					roll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
					applies = roll < 100 - hitChance;
				}
			}
			if (applies)
			{
				// Effect strength is bonusDamage divided by 1.5 and truncated: a bonus of 5 gives
				// 3.
				var statusEffect = new StatusEffect(attack.statusEffect, (int)(bonusDamage / 1.5f));
				targetEntityInfo.AddStatusEffect(statusEffect, sourceEntityInfo);
				statusEffect = null;
			}
		}
		// The weapon comes from gEntity rather than sourceEntityInfo, and only entities with a
		// PlayerInfo are checked.
		playerInfo = (PlayerInfo)gEntity.GetComponent(typeof(PlayerInfo));
		if (playerInfo)
		{
			var weapon = playerInfo.GetEquippedWeapon();
			if (weapon.statusEffect.statusType != statusEffects.NONE)
			{
				int weaponHitChance = weapon.statusEffect.hitChance;
				int weaponRoll = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100)));
				bool weaponHits = weaponRoll >= 100 - weaponHitChance;
				if (weaponHits)
				{
					Debug.Log("Adding status effect from item: " + weapon.statusEffect.statusType + ", " + bonusDamage * 0.66f);
					switch (weapon.statusEffect.statusType)
					{
					case statusEffects.GOLDSTEAL:
						if (targetEntityInfo && targetEntityInfo.IsEnemy)
						{
							// Integer Random.Range excludes the maximum, so gold stolen runs from
							// minDamage up to maxDamage minus one; it goes straight into the
							// inventory total.
							int goldAmount = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(weapon.statusEffect.minDamage, weapon.statusEffect.maxDamage)));
							var goldEffect = new StatusEffect(weapon.statusEffect, goldAmount);
							targetEntityInfo.AddStatusEffect(goldEffect, sourceEntityInfo);
							goldEffect = null;
							myGUI.gInventory.gGoldAmount = myGUI.gInventory.gGoldAmount + goldAmount;
							myGUI.AddStatusMessage(sourceEntityInfo.stats.entityName, new Vector2(goldAmount, 0f), statusEffects.GOLDSTEAL);
						}
						break;
					case statusEffects.LIFESTEAL:
						if (targetEntityInfo && targetEntityInfo.IsEnemy)
						{
							// Heals the source for half the damage dealt, truncated, through a
							// negative TakeDamage: 9 damage heals 4.
							int healAmount = -(damageDealt / 2);
							sourceEntityInfo.TakeDamage(healAmount, true);
							myGUI.AddStatusMessage(sourceEntityInfo.stats.entityName, new Vector2(-healAmount, 0f), statusEffects.LIFESTEAL);
						}
						break;
					case statusEffects.DOUBLEATTACK:
					{
						// Strikes a second time with a recomputed bonus over the same range; the
						// area modifier applies to every target except gOther.
						bonusDamage = ((!gActiveTrap) ? sourceEntityInfo.GetBonusDamage() : 0);
						if (attack.damageMax <= 0)
						{
							break;
						}
						int minDamage = attack.damageMin + bonusDamage / 2;
						if (targetEntityInfo.transform != gOther)
						{
							minDamage = minDamage * attack.aoeStats.aoeDamageModifier / 100;
						}
						int maxDamage = attack.damageMax + bonusDamage;
						if (targetEntityInfo.transform != gOther)
						{
							maxDamage = maxDamage * attack.aoeStats.aoeDamageModifier / 100;
						}
						var damageResult = targetEntityInfo.ModifyDamage(minDamage, maxDamage, attack.healing, (!gActiveTrap) ? sourceEntityInfo.IsEnemy : true);
						targetEntityInfo.AddOverheadParticle(damageResult.x.ToString(), (!attack.healing) ? Color.red : Color.green);
						myGUI.AddHitMessage(sourceEntityInfo.stats.entityName, targetEntityInfo.stats.entityName, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.GUI_CORE, 37), Color.red, damageResult, attack.healing);
						int amount = (int)((!attack.healing) ? damageResult.x : (0f - damageResult.x));
						targetEntityInfo.TakeDamage(amount, !attack.impactEffect);
						break;
					}
					case statusEffects.RESTOREATTACK:
						// Lets a player target that has already attacked act again, on
						// single-target attacks only.
						if (!isAoE && targetEntityInfo.HasAttacked() && !targetEntityInfo.IsEnemy)
						{
							targetEntityInfo.bHasAttacked = false;
							myGUI.AddStatusMessage(targetEntityInfo.stats.entityName, new Vector2(0f, 0f), statusEffects.RESTOREATTACK);
						}
						break;
					case statusEffects.MOVEBOOST:
					case statusEffects.ATTACKBOOST:
						if (targetEntityInfo && !targetEntityInfo.IsEnemy)
						{
							var boostEffect = new StatusEffect
							{
								statusID = 1,
								statusType = weapon.statusEffect.statusType,
								hitChance = 100,
								minDamage = ((weapon.statusEffect.statusType != statusEffects.MOVEBOOST) ? 2 : 4),
								maxDamage = weapon.statusEffect.minDamage,
								turnDuration = weapon.statusEffect.turnDuration
							};
							// HasEffect keeps the same boost from stacking; this is the only
							// branch that returns true.
							if (!targetEntityInfo.HasEffect(boostEffect))
							{
								targetEntityInfo.AddStatusEffect(boostEffect, null);
								myGUI.AddStatusMessage(targetEntityInfo.stats.entityName, new Vector2(boostEffect.maxDamage, boostEffect.turnDuration), weapon.statusEffect.statusType);
								return true;
							}
						}
						break;
					default:
						// Any other weapon status is applied when either side is an enemy, with
						// STATUSIMMUNE excluded.
						if (weapon.statusEffect.statusType != statusEffects.STATUSIMMUNE && (sourceEntityInfo.IsEnemy || targetEntityInfo.IsEnemy))
						{
							var itemEffect = new StatusEffect(weapon.statusEffect, 0);
							targetEntityInfo.AddStatusEffect(itemEffect, sourceEntityInfo);
							itemEffect = null;
						}
						break;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Coroutine that, while a player is the acting entity, checks every player in gPlayerList and,
	/// if all have attacked, posts a message after one second.
	/// </summary>
	public virtual IEnumerator CheckIfAllPlayersAttacked()
	{
		if (gEntity)
		{
			var sourceScript = (EntityInfo)gEntity.GetComponent(typeof(EntityInfo));
			if (!sourceScript.IsEnemy)
			{
				bool allPlayersHaveAttacked = true;
				for (int i = 0; i < gPlayerList.length; i++)
				{
					var thisPlayer = (Transform)gPlayerList[i];
					var entityInfo = (EntityInfo)thisPlayer.GetComponent(typeof(EntityInfo));
					if (!entityInfo.HasAttacked())
					{
						allPlayersHaveAttacked = false;
					}
				}
				if (allPlayersHaveAttacked)
				{
					yield return new WaitForSeconds(1f);
					myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.GUI_WORLD, 248));
				}
			}
		}
	}

	/// <summary>
	/// Returns the first idle pooled tile of the given path type, otherwise instantiates
	/// PathTile[pathIndex] inactive under CacheLayer and adds it to the pool. Neither path sets
	/// inUse, so the caller must mark the tile or later calls can hand it out again.
	/// </summary>
	public virtual CachedMoveTile GetTileFromPool(int pathIndex)
	{
		CachedMoveTile cachedMoveTile = null;
		for (int i = 0; i < gMoveTilePool.length; i++)
		{
			cachedMoveTile = (CachedMoveTile)gMoveTilePool[i];
			if (cachedMoveTile.tileType == pathIndex)
			{
				if (!cachedMoveTile.inUse)
				{
					return cachedMoveTile;
				}
			}
		}
		cachedMoveTile = new CachedMoveTile();
		cachedMoveTile.tileObject = (GameObject)UnityEngine.Object.Instantiate(this.PathTile[pathIndex]);
		cachedMoveTile.tileObject.transform.parent = this.CacheLayer;
		cachedMoveTile.tileObject.active = false;
		cachedMoveTile.tileType = pathIndex;
		this.gMoveTilePool.Push(cachedMoveTile);
		return cachedMoveTile;
	}

	public virtual void ReturnTileToPool(GameObject tileObject)
	{
		CachedMoveTile cachedMoveTile = null;
		for (int i = 0; i < gMoveTilePool.length; i++)
		{
			cachedMoveTile = (CachedMoveTile)gMoveTilePool[i];
			// Only a tile that is both this object and in use is released; unknown or already idle
			// objects are ignored.
			if (!(cachedMoveTile.tileObject == tileObject) || !cachedMoveTile.inUse)
			{
				continue;
			}

			cachedMoveTile.tileObject.active = false;
			cachedMoveTile.tileObject.transform.name = "Cached_" + i;
			cachedMoveTile.inUse = false;
			break;
		}
	}

	/// <summary>
	/// Shorthand that calls the two-argument overload with false.
	/// </summary>
	public virtual void drawMovePath(Vector3[] thisPath) { drawMovePath(thisPath, false); }
}
