// New Implementation - 10/20/2014
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DungeonItem {
    public string itemName;
    public UIListItemContainer itemIconContainer;
    public UIListItemContainer listItemContainer;
    public int storePrice; //The cost of this item on the store screen. 
    public ItemTypes itemType;
    public PotionTypes potionType; //If this item is a potion, this will determine which type of potion it is.  Currently Valid Values are Healing. 
    public ItemUsers itemUser;
    public int itemValue; //Used as a place holder, depending on the type of item.  If this is a weapon, this will be the bonus damage.  If this item is a potion, this will be the amount healed.
    public int itemDuration; //Duration for a buff or debuff.  
    public int itemLevelRequired; //Level Required to use this item - Currently used only for Armor and Weapons.
    public int itemCount; //Represents the number of this item we currently have in inventory.  Used only for potions for the time being. 
    public int itemID;

    public StatusEffect statusEffect;

    //Copies this item object to a new dungeon Item and returns that value
    public virtual DungeonItem CopyItem() {
        DungeonItem testItem = new DungeonItem();
        testItem.itemName = this.itemName;
        testItem.itemIconContainer = this.itemIconContainer;
        testItem.listItemContainer = this.listItemContainer;
        testItem.itemType = this.itemType;
        testItem.potionType = this.potionType;
        testItem.itemUser = this.itemUser;
        testItem.itemValue = this.itemValue;
        testItem.itemDuration = this.itemDuration;
        testItem.itemCount = this.itemCount;
        testItem.itemID = this.itemID;
        testItem.statusEffect = this.statusEffect;

        return testItem;

    }
}
// New Implementation - 10/21/2014
[System.Serializable]
public class DungeonInventory : MonoBehaviour {
    public int gCurrentItemID;
    public DungeonItem[] gLootTable;
    public UnityScript.Lang.Array gInventoryList = new UnityScript.Lang.Array();
    [HideInInspector]
    public int[] gInventoryIDList;
    [HideInInspector]
    public int[] gInventoryCountList;
    [HideInInspector]
    public int gGoldAmount;
    public UIListItemContainer goldIconContainer;
    public UIListItemContainer goldListItemContainer;
    // Use this for initialization
    public virtual void Start() {
        // gInventoryIDList and gInventoryCountList are read in pairs, so the count list must be at
        // least as long as the ID list.
        for (int i = 0; i < gInventoryIDList.Length; i++) { //Iterate throug our item list and find all items in our inventory
            DungeonItem foundItem = GetItemByID(gInventoryIDList[i]);
            if (foundItem != null) {
                // GetItemByID returns the loot table entry itself, so the saved count is written
                // onto that entry and the same object is pushed into the inventory.
                foundItem.itemCount = gInventoryCountList[i];
                gInventoryList.Push(foundItem);
            }
        }

        // Need to iterate through all of our purchased weapons and make sure they get added to inventory
        int[] gPurchasedWeaponIDList = PlayerPrefsX.GetIntArray("PurchasedWeapons");
        DungeonItem foundWeapon = null;
        bool foundWeaponInList = false;
        GameObject dungeonGameObject = GameObject.Find("Dungeon");
        // With no "Dungeon" object or no DungeonMaster, playerList stays null and the equipped
        // checks below are skipped, so every purchased item not already saved is added.
        DungeonMaster dungeonMaster = dungeonGameObject ? dungeonGameObject.GetComponent(typeof(DungeonMaster)) as DungeonMaster : null;
        Transform[] playerList = dungeonMaster ? dungeonMaster.GetPlayerList() : null;
        PlayerInfo playerInfo = null;
        for (int j = 0; j < gPurchasedWeaponIDList.Length; j++) { //Iterate through our item list and find all items in our inventory
            foundWeaponInList = false;
            for (int k = 0; k < gInventoryIDList.Length; k++) {
                // A purchased weapon that is already in the saved inventory is not added a second
                // time.
                if (gInventoryIDList[k] == gPurchasedWeaponIDList[j]) {
                    foundWeaponInList = true;
                    break;
                }
            }


            if (playerList != null && !foundWeaponInList) {
                //check to see if weapon is equipped - if so, don't add it to list.
                for (int k = 0; k < playerList.Length; k++) {
                    playerInfo = playerList[k] ? playerList[k].GetComponent(typeof(PlayerInfo)) as PlayerInfo : null;
                    // A weapon equipped by any party member is left out of the inventory,
                    // whichever player that is.
                    if (playerInfo && playerInfo.gEquippedWeaponID == gPurchasedWeaponIDList[j]) {
                        Debug.Log("Not Adding - Wrong Player");
                        foundWeaponInList = true;
                        break;
                    }

                }
            }


            if (!foundWeaponInList) {
                foundWeapon = GetItemByID(gPurchasedWeaponIDList[j]);
                // Purchased IDs with no loot table entry are skipped.
                if (foundWeapon != null)
                    AddInventory(foundWeapon);
            }

        }

        // Need to iterate through all of our purchsed armor and make sure they get added to inventory
        int[] gPurchasedArmorIDList = PlayerPrefsX.GetIntArray("PurchasedArmor");
        for (int j = 0; j < gPurchasedArmorIDList.Length; j++) { //Iterate through our item list and find all items in our inventory
            foundWeaponInList = false;
            for (int k = 0; k < gInventoryIDList.Length; k++) {
                if (gInventoryIDList[k] == gPurchasedArmorIDList[j]) {
                    foundWeaponInList = true;
                    break;
                }
            }

            if (playerList != null && !foundWeaponInList) {
                //check to see if armor is equipped - if so, don't add it to list.
                for (int k = 0; k < playerList.Length; k++) {
                    playerInfo = playerList[k] ? playerList[k].GetComponent(typeof(PlayerInfo)) as PlayerInfo : null;
                    // As with weapons, armor worn by any party member is left out of the
                    // inventory.
                    if (playerInfo && playerInfo.gEquippedArmorID == gPurchasedArmorIDList[j]) {

                        foundWeaponInList = true;
                        break;
                    }

                }
            }

            if (foundWeaponInList)
                continue;

            foundWeapon = GetItemByID(gPurchasedArmorIDList[j]);
            if (foundWeapon != null)
                AddInventory(foundWeapon);
        }



        // PlayerPrefs.GetInt returns 0 when the key has not been saved yet.
        gGoldAmount = PlayerPrefs.GetInt("GoldAmount");
    }

    // New Implementation - 10/21/2014
    public virtual void AddInventory(DungeonItem thisItem) {
        for (int i = 0; i < gInventoryList.length; i++) {
            DungeonItem testItem = (DungeonItem)gInventoryList[i];
            // Items are matched by itemID, not by reference, so a copy from the loot table and the
            // one already held count as the same item.
            if (testItem.itemID == thisItem.itemID) {
                // Only potions stack; adding a weapon, armor or key that is already held changes
                // nothing. Example: holding 2 of a potion and adding one with itemCount 3 leaves 5
                // in both testItem and gInventoryCountList[i].
                if (thisItem.itemType == ItemTypes.Potion) { //Only increase the count for possible items.  They are the only ones with a count>1
                    testItem.itemCount = testItem.itemCount + thisItem.itemCount;
                    gInventoryCountList[i] = testItem.itemCount;
                }
                return; //Return since we don't need to add the item as we already have it and increased the count if applicable
            }

        }
        // A new entry stores a copy, so later count changes on the inventory entry do not touch
        // the object that was passed in.
        DungeonItem dungeonItem = thisItem.CopyItem();
        gInventoryList.Push(dungeonItem);
        {
            List<int> _tmp = new List<int>(gInventoryIDList);
            _tmp.Add(dungeonItem.itemID);
            gInventoryIDList = _tmp.ToArray();
        }
        {
            List<int> _tmp2 = new List<int>(gInventoryCountList);
            _tmp2.Add(dungeonItem.itemCount);
            gInventoryCountList = _tmp2.ToArray();
        }
    }
    /// <summary>
    /// Each call uses up exactly one of the item, whatever thisItem.itemCount holds. When the count
    /// reaches 0 or below, the entry is dropped from all three lists at the same index. An item
    /// that is not held is ignored.
    /// </summary>
    public virtual void RemoveInventory(DungeonItem thisItem) {
        for (int i = 0; i < gInventoryList.length; i++) {
            DungeonItem testItem = (DungeonItem)gInventoryList[i];
            if (testItem.itemID == thisItem.itemID) {
                testItem.itemCount = testItem.itemCount - 1;
                Debug.Log("i: " + i);
                Debug.Log("testItem.itemCount: " + testItem.itemCount);
                Debug.Log("testItem.itemName: " + testItem.itemName);
                Debug.Log("gInventoryCountList[i]: " + gInventoryCountList[i]);
                gInventoryCountList[i] = testItem.itemCount;

                if (testItem.itemCount <= 0) {
                    gInventoryList.RemoveAt(i);
                    {
                        List<int> _tmp = new List<int>(gInventoryIDList);
                        _tmp.RemoveAt(i);
                        gInventoryIDList = _tmp.ToArray();
                    }
                    {
                        List<int> _tmp2 = new List<int>(gInventoryCountList);
                        _tmp2.RemoveAt(i);
                        gInventoryCountList = _tmp2.ToArray();
                    }
                }
                // Only the first entry with a matching itemID is changed.
                break; //We found the item, so we should break the for loop.  
            }

        }
    }
    public virtual void AddGold(int amount) {
        // A negative amount lowers the gold. The new total is not written back to PlayerPrefs
        // here.
        gGoldAmount += amount;
    }

    public virtual DungeonItem HasDoorKey(int keyID) {
        // ToBuiltin builds a typed array for the search, so the caller removes the returned key
        // through RemoveInventory.
        DungeonItem[] finalInventory = (DungeonItem[])gInventoryList.ToBuiltin(typeof(DungeonItem));
        //Check to see if the party has the key in their possession and if so, return the key they are using, so we can remove it from the inventory.
        for (int i = 0; i < finalInventory.Length; i++) {
            // Keys are matched on itemValue, which holds the door's key ID, not on itemID. The
            // first matching key is returned.
            if (finalInventory[i].itemType == ItemTypes.Key && finalInventory[i].itemValue == keyID) {

                return finalInventory[i];
            }
        }

        return null; //If we make it here, return null, and the player does not have the key in inventory

    }

    /// <summary>
    /// This returns the shared loot table entry, not a copy, or null when no entry has the ID. If
    /// two entries share an ID, the first one wins.
    /// </summary>
    public virtual DungeonItem GetItemByID(int itemID) {
        for (int i = 0; i < gLootTable.Length; i++) { //Iterate through our item list and find all items in our inventory
            if (gLootTable[i].itemID == itemID) {
                return gLootTable[i];
            }
        }
        return null; //COULD NOT DIND THE ITEM
    }


}
//Created 2/11/14 - This item stores all of the Sound Effects for a particular level
[System.Serializable]
public class GameSoundEffects {
    public AudioClip levelUpSound;
    public AudioClip combatBegun;
    public AudioClip combatEnded;
    public AudioClip inGameSelection;
    public AudioClip inGameConfirmation;
    public AudioClip levelBegun;
    public AudioClip endLevel;
    public AudioClip error;
    public AudioClip enemiesSpotted;
    public AudioClip targetSelected;
    public AudioClip yourTurn;
    public AudioClip ambushed;

}
//Created 2/13/13 - This item stores a single movement tile for the player controlled characters to move on a surface.  We can cache these so we don't have to reinitialize each time.
[System.Serializable]
public class CachedMoveTile {
    public GameObject tileObject;
    public bool inUse;
    /// <summary>
    /// Only 0 and 1 are given a meaning here.
    /// </summary>
    public int tileType; //Use a value of 0 for a blue tile, 1 for a red tile

}
