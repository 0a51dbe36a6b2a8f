/*
 * Tracks a player character's experience, level, equipped gear and potion use, and applies each
 * change to the stats held by the EntityInfo component on the same object. Start takes that
 * component's stats and attack list and disables every ability. It then runs LevelUpFrom from
 * level zero, so the LevelTable re-applies every level the stored XP already covers, and it
 * re-equips gear by saved item ID. Later, AddXP queues LevelUpFrom through the DungeonMaster when
 * a threshold is crossed, and that coroutine plays a camera move, a celebration and a summary for
 * real gains. EquipItem and the potion methods move items between the player and the
 * DungeonInventory found under the "Inventory" object.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerInfo : MonoBehaviour
{
    [NonSerialized]
    public UnityScript.Lang.Array gFloorVisibilityList = new UnityScript.Lang.Array();

    /// <summary>
    /// Set in Awake from the "Dungeon" object unless already assigned. It is used for pausing,
    /// input blocking, the camera, the GUI and the event queue.
    /// </summary>
    protected DungeonMaster gDM;

    private PlayerPrefsScript playerPrefsScript;

    public PlayerSoundEffects playerSoundEffects;

    public GameObject levelUpParticle;

    /// <summary>
    /// Entry i holds the XP threshold and stat gains for reaching level i + 1, so gCurrentLevel
    /// also counts how many entries have been applied.
    /// </summary>
    public DungeonLevel[] LevelTable = null;

    private DungeonInventory gInventory;

    /// <summary>
    /// Weapon whose status-effect bonus is currently added to the stats. When it is replaced, it
    /// goes back to the inventory and the bonus is subtracted.
    /// </summary>
    protected DungeonItem gEquippedWeapon = null;

    protected DungeonItem gEquippedArmor = null;

    [HideInInspector]
    public Transform gPreviousSelection = null;

    public EntityInfo gEntityInfo;

    private entityStats gPlayerStats;

    private attackStats[] gPlayerAbilities;

    public bool bDetectsTraps;

    /// <summary>
    /// Total XP gained. It is compared against LevelTable thresholds, which are cumulative rather
    /// than per level.
    /// </summary>
    public int gCurrentXP = 0;

    public int gCurrentLevel = 0;

    /// <summary>
    /// Item IDs of the equipped gear, with -1 meaning none. Start re-equips from these IDs.
    /// </summary>
    public int gEquippedWeaponID = -1;

    public int gEquippedArmorID = -1;

    public PlayerInfo() : base()
    {
    }

    public virtual void Awake()
    {
        // A DungeonMaster assigned beforehand is kept, and the lookup by object name only runs
        // when the field is empty.
        if (!gDM)
        {
            gDM = GameObject.Find("Dungeon").GetComponent(typeof(DungeonMaster)) as DungeonMaster;
        }
    }

    public virtual void Start()
    {
        gEntityInfo = GetComponent(typeof(EntityInfo)) as EntityInfo;
        // The attack array is shared with EntityInfo, so enabling an entry through
        // gPlayerAbilities enables it on the entity as well.
        if (gEntityInfo)
        {
            gPlayerAbilities = gEntityInfo.attacks;
            gPlayerStats = gEntityInfo.stats;
        }
        Debug.Log(RuntimeServices.op_Addition("Checking if we should level up", gEntityInfo.stats.entityName));
        if (LevelTable != null && gPlayerStats != null && gPlayerAbilities != null)
        {
            // Every ability starts disabled, so after the replay below only the abilities unlocked
            // by the levels reached, plus the defend slot, are enabled.
            int i = 0;
            while (i < gPlayerAbilities.Length)
            {
                gPlayerAbilities[i].enabled = false;
                i++;
            }
            // Replaying from level 0 rebuilds stats for the saved XP. With level 0 the coroutine
            // skips the presentation and never yields, so it completes inside this call.
            StartCoroutine_Auto(LevelUpFrom(0));
        }
        GameObject inventoryObject = GameObject.Find("Inventory");
        if (inventoryObject)
        {
            gInventory = inventoryObject.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
            DungeonItem equipped = null;
            // EquipItem is called with fromInventory false, so the saved item stays in the
            // inventory while it is marked equipped.
            if (gEquippedWeaponID >= 0)
            {
                equipped = gInventory.GetItemByID(gEquippedWeaponID);
                if (equipped != null)
                {
                    EquipItem(equipped, false);
                }
            }
            if (gEquippedArmorID >= 0)
            {
                equipped = gInventory.GetItemByID(gEquippedArmorID);
                if (equipped != null)
                {
                    EquipItem(equipped, false);
                }
            }
        }
    }

    /// <summary>
    /// Applies each LevelTable entry from index level onward while gCurrentXP meets its xpRequired,
    /// and stops at the first unmet entry. Example: thresholds 0, 100 and 250 with 120 XP from
    /// level 0 apply entries 0 and 1, break at entry 2, and leave gCurrentLevel at 2. gCurrentLevel
    /// is reset to 0 first, so this relies on the entry at level being met, which AddXP checks
    /// before queuing.
    /// </summary>
    public virtual IEnumerator LevelUpFrom(int level)
    {
        Debug.Log("PlayerInfo.js - LevelUp()!");
        int savedLevel = gCurrentLevel;
        gCurrentLevel = 0;
        for (int index = level; index < LevelTable.Length; index++)
        {
            // If no more XP required, break
            if (gCurrentXP < LevelTable[index].xpRequired)
            {
                break;
            }
            // If still have proper XP, level up
            gPlayerStats.strength += LevelTable[index].addStrength;
            gPlayerStats.defense += LevelTable[index].addDefense;
            gPlayerStats.healthMax += LevelTable[index].addHP;
            // An ability is unlocked only when the entry flags it and its index lies inside the
            // attack array.
            if (LevelTable[index].unlocksAbility && LevelTable[index].abilityIndex >= 0 && LevelTable[index].abilityIndex < gPlayerAbilities.Length)
            {
                gPlayerAbilities[LevelTable[index].abilityIndex].enabled = true;
            }
            gCurrentLevel = index + 1;
            // Check for higher level
        }
        // The last attack slot serves as the defend ability. It is re-enabled on every run for
        // entities that can defend, because Start disabled all slots.
        if (gEntityInfo.bCanDefend)
        {
            gPlayerAbilities[gPlayerAbilities.Length - 1].enabled = true;
        }
        // Only a real gain refills health. Only a start above level 0, which is the AddXP path,
        // plays the camera, sound and summary sequence.
        if (gCurrentLevel > savedLevel)
        {
            gEntityInfo.setHealth(gEntityInfo.getHealthMax());
            if (level > 0 && gDM)
            {
                yield return new WaitForSeconds(0.5f);

                if (gDM.levelMonitor && gDM.levelMonitor.gameObject.active && level == 1 && gEntityInfo.stats.entityName == "Aegon")
                {
                    gDM.levelMonitor.LevelUpAegon();
                }
                // The HUD is hidden and input is blocked before the camera pans over to the
                // player.
                gDM.myGUI.SetMainHUD(false, false, false);
                gDM.SetBlockInput(true);
                Vector3 camPos = new Vector3();
                gDM.PauseGame(true);
                Transform camTarget = gDM.cameraScript.GetCameraTarget();
                // The camera target is moved over the player in x and z while keeping its height.
                // The camera position the tween heads for is read afterwards.
                gDM.getgCameraTarget().position = new Vector3(transform.position.x, gDM.getgCameraTarget().position.y, transform.position.z);
                camPos = gDM.cameraScript.GetCameraPos();
                Hashtable moveArgs = new Hashtable();
                moveArgs.Add("position", camPos);
                moveArgs.Add("time", 0.5f);
                moveArgs.Add("easeType", iTween.EaseType.easeOutCubic);
                iTween.MoveTo(gDM.gCamera, moveArgs);
                // The x and z are copied one at a time through a local Vector3 because
                // Transform.position returns a copy, and the height is left unchanged.
                Vector3 targetPos = camTarget.position;
                targetPos.x = transform.position.x;
                camTarget.position = targetPos;
                targetPos = camTarget.position;
                targetPos.z = transform.position.z;
                camTarget.position = targetPos;

                // Waits out the 0.5 s tween before unpausing and starting the celebration.
                yield return new WaitForSeconds(0.5f);

                gDM.PauseGame(false);
                // The particle is placed at the player's x and z, on the ground plane at y = 0.
                UnityEngine.Object.Instantiate(levelUpParticle, new Vector3(transform.position.x, 0, transform.position.z), transform.rotation);
                animation.Play("Celebrate");
                // Idle01 is queued to cross-fade in once Celebrate and any other playing clips
                // complete.
                animation.CrossFadeQueued("Idle01", 0.2f, QueueMode.CompleteOthers);
                gEntityInfo.AddOverheadParticle("Level Up!", new Color(1f, 1f, 1f, 1f));
                audio.volume = PlayerPrefsScript.soundVol;
                audio.PlayOneShot(gDM.gameSoundEffects.levelUpSound);

                yield return new WaitForSeconds(1.9f);

                // The summary reads only the last entry reached, so a jump of several levels at
                // once lists just the final level's gains.
                DungeonLevel gained = LevelTable[gCurrentLevel - 1];
                string lvlupStr = "[#4A2609]" + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 233) + "\n\n";
                lvlupStr = lvlupStr + DungeonGUI.ParchmentRed + gEntityInfo.stats.entityName + DungeonGUI.ParchmentBrown + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 234) + "\n";
                lvlupStr = lvlupStr + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 2) + DungeonGUI.ParchmentRed + "+" + gained.addHP + "\n";
                lvlupStr = lvlupStr + DungeonGUI.ParchmentBrown;
                // Magic users get a different label for the strength gain, but the value shown is
                // still addStrength.
                lvlupStr = lvlupStr + ((!gEntityInfo.stats.magicUser) ? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 3) + " " : DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 235) + " ");
                lvlupStr = lvlupStr + DungeonGUI.ParchmentRed + "+" + gained.addStrength + "\n";
                lvlupStr = lvlupStr + DungeonGUI.ParchmentBrown + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 6) + " " + DungeonGUI.ParchmentRed + "+" + gained.addDefense;
                if (gained.unlocksAbility)
                {
                    lvlupStr = lvlupStr + "\n\n" + DungeonGUI.ParchmentBrown + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 236) + " ";
                    lvlupStr = lvlupStr + DungeonGUI.ParchmentRed + gPlayerAbilities[gained.abilityIndex].attackName;
                }
                audio.PlayOneShot(gDM.gameSoundEffects.yourTurn);
                // The assembled text is shown as lore, after the yourTurn sound is played.
                gDM.myGUI.AddLore(lvlupStr);
            }
        }
    }

    /// <summary>
    /// Equips a weapon or armor and returns true, while a null item or any other type returns
    /// false. A replaced item is returned to the inventory. Weapon effects EQUIP_FORTIFYHEALTH,
    /// EQUIP_DEFENSEBOOST and EQUIP_MOVEBOOST add their minDamage to max health, defense or
    /// movement while worn and subtract it on removal. Armor changes no stats here. Example:
    /// swapping a fortify weapon worth 5 for a defense weapon worth 3 lowers healthMax by 5, clamps
    /// current health, then raises defense by 3.
    /// </summary>
    public virtual bool EquipItem(DungeonItem item, bool fromInventory)
    {
        bool result;
        if (item != null)
        {
            // The item's count is forced to 1 before it is stored or moved.
            item.itemCount = 1;
            ItemTypes itemType = item.itemType;
            if (itemType == ItemTypes.Weapon)
            {
                if (gEquippedWeapon != null)
                {
                    gInventory.AddInventory(gEquippedWeapon);
                    if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_FORTIFYHEALTH)
                    {
                        gEntityInfo.stats.healthMax = gEntityInfo.stats.healthMax - gEquippedWeapon.statusEffect.minDamage;
                        // Current health is clamped so that removing a health bonus never leaves
                        // it above the new maximum.
                        if (gEntityInfo.curHealth > gEntityInfo.stats.healthMax)
                        {
                            gEntityInfo.curHealth = gEntityInfo.stats.healthMax;
                        }
                    }
                    else if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_DEFENSEBOOST)
                    {
                        gEntityInfo.stats.defense = gEntityInfo.stats.defense - gEquippedWeapon.statusEffect.minDamage;
                    }
                    else if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_MOVEBOOST)
                    {
                        gEntityInfo.stats.movement = gEntityInfo.stats.movement - gEquippedWeapon.statusEffect.minDamage;
                    }
                }
                gEquippedWeapon = item;
                gEquippedWeaponID = item.itemID;
                if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_FORTIFYHEALTH)
                {
                    gEntityInfo.stats.healthMax = gEntityInfo.stats.healthMax + gEquippedWeapon.statusEffect.minDamage;
                }
                else if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_DEFENSEBOOST)
                {
                    gEntityInfo.stats.defense = gEntityInfo.stats.defense + gEquippedWeapon.statusEffect.minDamage;
                }
                else if (gEquippedWeapon.statusEffect.statusType == statusEffects.EQUIP_MOVEBOOST)
                {
                    gEntityInfo.stats.movement = gEntityInfo.stats.movement + gEquippedWeapon.statusEffect.minDamage;
                }
                // The item is removed from the inventory only when it came from there.
                if (fromInventory)
                {
                    gInventory.RemoveInventory(gEquippedWeapon);
                }
                result = true;
            }
            else if (itemType == ItemTypes.Armor)
            {
                if (gEquippedArmor != null)
                {
                    gInventory.AddInventory(gEquippedArmor);
                }
                gEquippedArmor = item;
                gEquippedArmorID = item.itemID;
                if (fromInventory)
                {
                    gInventory.RemoveInventory(gEquippedArmor);
                }
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Removes the potion from the inventory only when DrinkPotion applied an effect, so a refused
    /// potion is kept.
    /// </summary>
    public virtual bool DrinkRegularPotion(DungeonItem potion)
    {
        bool result;
        if (!DrinkPotion(potion))
        {
            result = false;
        }
        else
        {
            gInventory.RemoveInventory(potion);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Purchased stock is stored in two parallel PlayerPrefs int arrays, with IDs and counts at the
    /// same index. After a successful drink, the method finds the matching ID and decrements its
    /// count. At zero it removes that index from both arrays so they stay aligned. It returns false
    /// when the drink had no effect or no entry matched, and in the second case the effect has
    /// still been applied.
    /// </summary>
    public virtual bool DrinkPurchasedPotion(DungeonItem potion)
    {
        if (DrinkPotion(potion))
        {
            int[] potionIDs = PlayerPrefsX.GetIntArray("PurchasedPotions");
            int[] potionCount = PlayerPrefsX.GetIntArray("PurchasedPotionCount");
            int i = 0;
            while (i < potionIDs.Length)
            {
                // Each stored ID is resolved through the inventory, and the found item's ID is
                // compared with the potion's.
                DungeonItem testItem = gInventory.GetItemByID(potionIDs[i]);
                Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("potion ID = ", potion.itemID), ", testItem ID = "), testItem.itemID));
                if (testItem.itemID == potion.itemID)
                {
                    Debug.Log(RuntimeServices.op_Addition("testItem.itemName: ", testItem.itemName));
                    Debug.Log(RuntimeServices.op_Addition("potionCount[i]: ", potionCount[i]));
                    potionCount[i]--;
                    if (potionCount[i] <= 0)
                    {
                        // Example: IDs [4,7,9] with counts [2,1,3], drinking 7, become [4,9] and
                        // [2,3] once index 1 is dropped from both arrays.
                        UnityScript.Lang.Array idList = new UnityScript.Lang.Array(potionIDs);
                        idList.RemoveAt(i);
                        potionIDs = (int[])idList.ToBuiltin(typeof(int));
                        PlayerPrefsX.SetIntArray("PurchasedPotions", potionIDs);
                        UnityScript.Lang.Array countList = new UnityScript.Lang.Array(potionCount);
                        countList.RemoveAt(i);
                        potionCount = (int[])countList.ToBuiltin(typeof(int));
                        PlayerPrefsX.SetIntArray("PurchasedPotionCount", potionCount);
                    }
                    else
                    {
                        // Only the counts array changes when some stock remains.
                        PlayerPrefsX.SetIntArray("PurchasedPotionCount", potionCount);
                    }
                    return true;
                }
                i++;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies a potion's effect and returns whether one was applied, and nothing happens without a
    /// DungeonMaster. The branches are tested in order and the first match wins. Instant healing
    /// works only below max health, and instant cure only with an active status effect. Any other
    /// type with a positive duration becomes a FLASK effect. Instant unstun works only while
    /// stunned. Thaw, Douse and Antidote reach their own branches only without a positive duration
    /// and then apply regardless of state.
    /// </summary>
    public virtual bool DrinkPotion(DungeonItem potion)
    {
        bool result;
        if (gDM)
        {
            if (potion.potionType == PotionTypes.Healing && potion.itemDuration == 0 && gEntityInfo.getHealth() < gEntityInfo.getHealthMax())
            {
                gEntityInfo.AddOverheadParticle(potion.itemValue.ToString(), Color.green);
                // Healing is applied as negative damage equal to itemValue.
                gEntityInfo.TakeDamage(-potion.itemValue, false);
                result = true;
            }
            else if (potion.potionType == PotionTypes.Cure && potion.itemDuration == 0 && gEntityInfo.HasStatusEffect())
            {
                // The instant effects put itemValue into the damage and duration fields, with a
                // hit chance of 100.
                gEntityInfo.AddStatusEffect(new StatusEffect
                {
                    statusID = 0,
                    statusType = statusEffects.CURE,
                    hitChance = 100,
                    minDamage = potion.itemValue,
                    maxDamage = potion.itemValue,
                    turnDuration = potion.itemValue
                }, gEntityInfo);
                result = true;
            }
            else if (potion.potionType != PotionTypes.Healing && potion.potionType != PotionTypes.Cure && potion.itemDuration > 0)
            {
                StatusEffect statusEffect = new StatusEffect();
                // The flask effect carries the potion type as an int in minDamage and the potion
                // strength in maxDamage.
                int potionKind = (int)potion.potionType;
                statusEffect.statusID = 17;
                statusEffect.statusType = statusEffects.FLASK;
                statusEffect.hitChance = 100;
                statusEffect.minDamage = potionKind;
                statusEffect.maxDamage = potion.itemValue;
                statusEffect.turnDuration = potion.itemDuration;
                // A flask that HasEffect reports as already present is refused, and the method
                // returns false.
                if (!gEntityInfo.HasEffect(statusEffect))
                {
                    gEntityInfo.AddStatusEffect(statusEffect, null);
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else if (potion.potionType == PotionTypes.UnStun && potion.itemDuration == 0 && gEntityInfo.IsStunned())
            {
                gEntityInfo.AddStatusEffect(new StatusEffect
                {
                    statusID = 0,
                    statusType = statusEffects.UNSTUN,
                    hitChance = 100,
                    minDamage = potion.itemValue,
                    maxDamage = potion.itemValue,
                    turnDuration = potion.itemValue
                }, gEntityInfo);
                result = true;
            }
            else if (potion.potionType == PotionTypes.Thaw)
            {
                gEntityInfo.AddStatusEffect(new StatusEffect
                {
                    statusID = 0,
                    statusType = statusEffects.THAW,
                    hitChance = 100,
                    minDamage = potion.itemValue,
                    maxDamage = potion.itemValue,
                    turnDuration = potion.itemValue
                }, gEntityInfo);
                result = true;
            }
            else if (potion.potionType == PotionTypes.Douse)
            {
                gEntityInfo.AddStatusEffect(new StatusEffect
                {
                    statusID = 0,
                    statusType = statusEffects.DOUSE,
                    hitChance = 100,
                    minDamage = potion.itemValue,
                    maxDamage = potion.itemValue,
                    turnDuration = potion.itemValue
                }, gEntityInfo);
                result = true;
            }
            else if (potion.potionType == PotionTypes.Antidote)
            {
                gEntityInfo.AddStatusEffect(new StatusEffect
                {
                    statusID = 0,
                    statusType = statusEffects.ANTIDOTE,
                    hitChance = 100,
                    minDamage = potion.itemValue,
                    maxDamage = potion.itemValue,
                    turnDuration = potion.itemValue
                }, gEntityInfo);
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    public virtual DungeonItem GetEquippedWeapon()
    {
        return gEquippedWeapon;
    }

    public virtual DungeonItem GetEquippedArmor()
    {
        return gEquippedArmor;
    }

    /// <summary>
    /// Adds XP and, when the total reaches the next entry's threshold, queues LevelUpFrom at the
    /// current level through the DungeonMaster rather than starting it directly. Only the next
    /// threshold is checked here, and LevelUpFrom then applies every further entry the XP covers.
    /// At the top of the table nothing is queued.
    /// </summary>
    public virtual void AddXP(int xp)
    {
        gCurrentXP += xp;
        if (LevelTable != null && LevelTable.Length > gCurrentLevel && gCurrentXP >= LevelTable[gCurrentLevel].xpRequired)
        {
            // The first level-up ever also queues LevelNotify ahead of LevelUpFrom. The saved flag
            // keeps this from repeating.
            if (!PlayerPrefsScript.bFirstTimeLeveledUp)
            {
                PlayerPrefsScript.bFirstTimeLeveledUp = true;
                PlayerPrefsScript.SetBool("bFirstTimeLeveledUp", true);
                gDM.AddEventToQueue(gameObject, "LevelNotify", null);
            }
            gDM.AddEventToQueue(gameObject, "LevelUpFrom", gCurrentLevel);
        }
    }

    /// <summary>
    /// Runs from the event queue and shows a localized notification.
    /// </summary>
    public virtual void LevelNotify()
    {
        gDM.myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Dialog, 237), true, true);
    }
}
