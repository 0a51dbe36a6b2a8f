/*
 * Drives an in-game shop for weapons, armor and potions, plus a real-money gold storefront. Start
 * looks up UI objects by fixed hierarchy paths. LoadWeaponStore, LoadArmorStore and
 * LoadPotionStore then rebuild gStoreList from the inventory's loot table, filtering it, sorting
 * it and checking it against owned-item lists kept in PlayerPrefs. Tapping a row calls
 * PurchaseItem, which stores the item in selectedPurchaseItem and opens a confirm panel;
 * ConfirmPurchase then records the purchase, subtracts gold and calls ReloadStore to redraw
 * whichever store currentStore names. The gold-pack side branches on whether the device model
 * contains "OUYA", sending queries and purchases either to OUYAChecker or to GoogleIAB, and it
 * opens the storefront only when canMakePayments is true, a flag mirrored in the
 * AndroidCanMakePayments preference.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Most public methods take no arguments and work only through the fields below, which Start fills,
/// so Start must run before any of them is invoked.
/// </summary>
[Serializable]
public class StoreHandler : MonoBehaviour
{
    /// <summary>
    /// Each Load*Store call empties and rebuilds this list; each row is cloned from the
    /// listItemContainer prefab of one DungeonItem.
    /// </summary>
    public UIScrollList gStoreList;
    
    /// <summary>
    /// PurchaseItem plays this when the tapped item costs more than the player's gold.
    /// </summary>
    public AudioClip beepClip;
    
    /// <summary>
    /// Played through PlayCoinSound after a store purchase and on PurchaseComplete.
    /// </summary>
    public AudioClip goldClip;
    
    private GameObject ezGUI;
    
    private UIPanel gPurchaseConfirmPanel;
    
    private UIPanel gGoldPurchasePromptPanel;
    
    private DungeonInventory gInventory;
    
    /// <summary>
    /// The character whose weapons and armor are listed, compared against (int)itemUser. The Switch
    /// methods set 1 for Aegon, 2 for Roy, 3 for Payter and 4 for Failston. Potion listing ignores
    /// it.
    /// </summary>
    private int currentUser = 1;
    
    /// <summary>
    /// Names which of the three shops ReloadStore rebuilds; each Load*Store method records itself
    /// here before building rows.
    /// </summary>
    private Stores currentStore = Stores.Weapon;
    
    private UIPanelManager mainMenuPanelMgr;
    
    /// <summary>
    /// Gold counter on the store panel, rewritten as "x N" at the start of every load.
    /// </summary>
    private UIListItem goldIcon;
    
    /// <summary>
    /// Gold counter on the Store Potion Weapon Panel, refreshed by CheckStoreForFirstTime,
    /// LoadStoreFromLimbo and ResetGoldAmount.
    /// </summary>
    private UIListItem mainStoreGoldIcon;
    
    private UIListItem androidStoreGoldIcon;
    
    private UIListItem iosStoreGoldIcon;
    
    private UIListItem purchaseStoreGoldIcon;
    
    /// <summary>
    /// Character selector buttons: shown by the weapon and armor loads, hidden by the potion load.
    /// </summary>
    private GameObject button_Aegon;
    
    private GameObject button_Payter;
    
    private GameObject button_Failston;
    
    private GameObject button_Roy;
    
    /// <summary>
    /// Hidden by the weapon and armor loads; LoadPotionStore leaves its state as it was.
    /// </summary>
    private GameObject desc_Effect;
    
    /// <summary>
    /// Set in PurchaseItem and read by ConfirmPurchase, so PurchaseItem must have run before a
    /// purchase is confirmed.
    /// </summary>
    private DungeonItem selectedPurchaseItem;
    
    /// <summary>
    /// Gold-pack buttons. LoadIAPStore2 sets their labels, and PurchaseButton1 to PurchaseButton5
    /// hold the matching product IDs.
    /// </summary>
    private UIButton IAP_Button1;
    
    private UIButton IAP_Button2;
    
    private UIButton IAP_Button3;
    
    private UIButton IAP_Button4;
    
    private UIButton IAP_Button5;
    
    private Array productList = new Array();
    
    private DungeonMaster gDM;
    
    private PlayerPrefsScript playerPrefsScript;
    
    /// <summary>
    /// Decides whether the gold storefront opens. It is set true by BillingSupported, by OUYA
    /// devices in CheckStoreForFirstTime, or from a saved AndroidCanMakePayments of 1; nothing in
    /// this class sets it back to false.
    /// </summary>
    private bool canMakePayments;
    
    /// <summary>
    /// Chooses where GoBack goes: true after CameFromInventory, false after CameFromPause.
    /// </summary>
    private bool bCameFromInventory;
    
    /// <summary>
    /// Looked up only on devices whose model contains "OUYA", and PurchaseButton1 to 5 use it only
    /// on those devices.
    /// </summary>
    private OUYAChecker ouyaChecker;
    
    /// <summary>
    /// Caches components found by fixed hierarchy paths under the "EZ GUI" object. Apart from
    /// "Inventory", each lookup is used without a check, so each path must exist when Start runs. A
    /// missing one raises a null reference, and the fields after it are never set.
    /// </summary>
    public virtual void Start()
    {
        var playerPrefsObject = GameObject.Find("PlayerPrefs");
        playerPrefsScript = (PlayerPrefsScript) playerPrefsObject.GetComponent(typeof(PlayerPrefsScript));
        Transform child = null;
        var inventoryObject = GameObject.Find("Inventory");
        // The inventory may be absent. gInventory then stays null and ConfirmPurchase skips its
        // inventory calls, but the Load*Store methods read gInventory.gLootTable and need it.
        if (inventoryObject)
        {
            gInventory = (DungeonInventory) inventoryObject.GetComponent(typeof(DungeonInventory));
        }
        
        ezGUI = GameObject.Find("EZ GUI");
        child = ezGUI.transform.Find("MainMenu");
        mainMenuPanelMgr = (UIPanelManager) child.GetComponent(typeof(UIPanelManager));
        child = ezGUI.transform.Find("MainMenu/Store Panel/Gold");
        goldIcon = (UIListItem) child.GetComponent(typeof(UIListItem));
        child = ezGUI.transform.Find("MainMenu/Store Potion Weapon Panel/Gold");
        mainStoreGoldIcon = (UIListItem) child.GetComponent(typeof(UIListItem));
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Gold");
        purchaseStoreGoldIcon = (UIListItem) child.GetComponent(typeof(UIListItem));
        child = ezGUI.transform.Find("MainMenu/Purchase Confirm Panel");
        gPurchaseConfirmPanel = (UIPanel) child.GetComponent(typeof(UIPanel));
        child = ezGUI.transform.Find("MainMenu/Gold Purchase Prompt Panel");
        gGoldPurchasePromptPanel = (UIPanel) child.GetComponent(typeof(UIPanel));
        child = ezGUI.transform.Find("MainMenu/Store Panel/Button_Aegon");
        button_Aegon = child.gameObject;
        child = ezGUI.transform.Find("MainMenu/Store Panel/Button_Payter");
        button_Payter = child.gameObject;
        child = ezGUI.transform.Find("MainMenu/Store Panel/Button_Failston");
        button_Failston = child.gameObject;
        child = ezGUI.transform.Find("MainMenu/Store Panel/Button_Roy");
        button_Roy = child.gameObject;
        child = ezGUI.transform.Find("MainMenu/Store Panel/Description_Effect");
        desc_Effect = child.gameObject;
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Button1");
        IAP_Button1 = (UIButton) child.GetComponent(typeof(UIButton));
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Button2");
        IAP_Button2 = (UIButton) child.GetComponent(typeof(UIButton));
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Button3");
        IAP_Button3 = (UIButton) child.GetComponent(typeof(UIButton));
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Button4");
        IAP_Button4 = (UIButton) child.GetComponent(typeof(UIButton));
        child = ezGUI.transform.Find("MainMenu/StoreKit StoreFront/Button5");
        IAP_Button5 = (UIButton) child.GetComponent(typeof(UIButton));
        Debug.Log("Finished Starting StoreHandler");
        // The OUYAChecker object is looked up only on OUYA hardware, which matches every later use
        // of ouyaChecker.
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker = (OUYAChecker) GameObject.Find("OUYAChecker").GetComponent(typeof(OUYAChecker));
        }
    }
    
    /// <summary>
    /// Rebuilds the list with the armor for currentUser that isn't owned yet. It collects armor
    /// from the loot table, sorts it with CompareWeaponsArmor, skips IDs found in PurchasedArmor,
    /// then clones a row for each remaining item and fills in its texts, icon link and tap
    /// delegate.
    /// </summary>
    public virtual void LoadArmorStore()
    {
        button_Aegon.active = true;
        button_Payter.active = true;
        button_Failston.active = true;
        button_Roy.active = true;
        desc_Effect.active = false;
        var inventory = gInventory.gLootTable;
        currentStore = Stores.Armor;
        goldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        // Clearing first keeps a reload from adding a second copy of every row.
        gStoreList.ClearList(true);
        var desiredType = ItemTypes.Armor;
        UIListItemContainer item = null;
        var listItemsTemp = new Array();
        Debug.Log("Inventory Length: " + inventory.Length);
        {
            var j = 0;
            // This first pass filters only by type. Character and value filters run in the second
            // loop, so the sort sees every armor piece.
            while (j < inventory.Length)
            {
                item = null;
                if (inventory[j].itemType == desiredType)
                {
                    listItemsTemp.Push(inventory[j]);
                }
                
                j += 1;
            }
        }
        var showlist = ((DungeonItem[]) listItemsTemp.ToBuiltin(typeof(DungeonItem)));
        // Sorts ascending by itemValue, then storePrice: items given as (value 5, price 100), (3,
        // 200), (5, 50) come out as (3, 200), (5, 50), (5, 100). Array.Sort is not stable, so
        // items equal on both keys keep no set order.
        System.Array.Sort<DungeonItem>(showlist, CompareWeaponsArmor);
        int[] purchasedArmor = null;
        purchasedArmor = PlayerPrefsX.GetIntArray("PurchasedArmor");
        var i = 0;
        while (i < showlist.Length)
        {
            item = null;
            var alreadyPurchased = false;
            {
                var k = 0;
                // A linear scan of owned IDs. A match skips the item entirely, so armor bought
                // through ConfirmPurchase is gone after the reload that follows.
                while (k < purchasedArmor.Length)
                {
                    if (purchasedArmor[k] == showlist[i].itemID)
                    {
                        alreadyPurchased = true;
                        break;
                    }
                    
                    k += 1;
                }
            }
            if (alreadyPurchased)
            {
                i += 1;
                continue;
            }
            
            // Only items for the current character with itemValue above zero get a row. Any other
            // item leaves item null, and the block below is skipped.
            if (showlist[i].itemType == desiredType && (int) showlist[i].itemUser == currentUser && showlist[i].itemValue > 0)
            {
                // CreateItem clones the item's own prefab, so the layout of each row comes from
                // its DungeonItem.
                item = ((UIListItemContainer) gStoreList.CreateItem(showlist[i].listItemContainer.gameObject, showlist[i].itemName));
            }
            
            if (item)
            {
                var componentArray = item.GetComponentsInChildren(typeof(UIListItem), true);
                var component = null as UIListItem;
                // Inactive children are included, and the loop leaves component holding the last
                // UIListItem found; the rest of the block fills only that one.
                foreach (UIListItem uIListItem in componentArray)
                {
                    component = uIListItem;
                }
                // Writes "+value" and any resistance effect into the row's bonus_text.
                SetArmorBonus(component.transform, showlist[i].itemValue, showlist[i].statusEffect);
                var itemIcon = (DungeonIcon) component.GetComponent(typeof(DungeonIcon));
                if (itemIcon)
                {
                    // Links the row back to its DungeonItem; PurchaseItem reads this link to know
                    // what was tapped.
                    itemIcon.gItem = showlist[i];
                }
                
                var equippedIconTransform = component.transform.Find("EquippedIcon");
                // A cloned row may carry an EquippedIcon. It is detached from the container and
                // destroyed immediately, not at the end of the frame, so it never shows in the
                // store.
                if (equippedIconTransform)
                {
                    item.RemoveChild(equippedIconTransform.gameObject);
                    UnityEngine.Object.DestroyImmediate(equippedIconTransform.gameObject);
                }
                
                var levelTransform = component.transform.Find("levelRequired_text");
                if (levelTransform)
                {
                    var levelRequiredText = (SpriteText) levelTransform.GetComponent(typeof(SpriteText));
                    // Shows, for example, "Lv. 12" for an itemLevelRequired of 12.
                    levelRequiredText.Text = "Lv. " + showlist[i].itemLevelRequired;
                }
                
                // Tapping the row calls PurchaseItem with the tapped list item.
                component.AddValueChangedDelegate(obj => PurchaseItem((UIListItem) obj));
                var priceButton = component.transform.Find("price_text");
                if (priceButton)
                {
                    var priceText = (SpriteText) priceButton.GetComponent(typeof(SpriteText));
                    if (priceText)
                    {
                        // The price is compared with the gold held at load time. ConfirmPurchase
                        // reloads after spending, so this check runs again with the new balance;
                        // for example, price 300 with 250 gold takes the first branch.
                        if (showlist[i].storePrice > PlayerPrefs.GetInt("GoldAmount"))
                        {
                            priceText.Text = string.Empty + Color.red + showlist[i].storePrice;
                        }
                        else
                        {
                            priceText.Text = string.Empty + showlist[i].storePrice;
                        }
                    }
                }
            }
            
            i += 1;
        }
    }
    
    /// <summary>
    /// Same steps as LoadArmorStore. The two differ only in item type, the owned-ID preference key
    /// and the bonus formatter they use.
    /// </summary>
    public virtual void LoadWeaponStore()
    {
        button_Aegon.active = true;
        button_Payter.active = true;
        button_Failston.active = true;
        button_Roy.active = true;
        desc_Effect.active = false;
        var inventory = gInventory.gLootTable;
        currentStore = Stores.Weapon;
        goldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        gStoreList.ClearList(true);
        var desiredType = ItemTypes.Weapon;
        UIListItemContainer item = null;
        var listItemsTemp = new Array();
        Debug.Log("Inventory Length: " + inventory.Length);
        {
            var j = 0;
            while (j < inventory.Length)
            {
                item = null;
                if (inventory[j].itemType == desiredType)
                {
                    listItemsTemp.Push(inventory[j]);
                }
                
                j += 1;
            }
        }
        var showlist = ((DungeonItem[]) listItemsTemp.ToBuiltin(typeof(DungeonItem)));
        System.Array.Sort<DungeonItem>(showlist, CompareWeaponsArmor);
        int[] purchasedWeapons = null;
        // Owned weapon IDs written by ConfirmPurchase; loot items with these IDs are not listed.
        purchasedWeapons = PlayerPrefsX.GetIntArray("PurchasedWeapons");
        var i = 0;
        while (i < showlist.Length)
        {
            item = null;
            var alreadyPurchased = false;
            {
                var k = 0;
                while (k < purchasedWeapons.Length)
                {
                    if (purchasedWeapons[k] == showlist[i].itemID)
                    {
                        alreadyPurchased = true;
                        break;
                    }
                    
                    k += 1;
                }
            }
            if (alreadyPurchased)
            {
                i += 1;
                continue;
            }
            
            if (showlist[i].itemType == desiredType && (int) showlist[i].itemUser == currentUser && showlist[i].itemValue > 0)
            {
                item = ((UIListItemContainer) gStoreList.CreateItem(showlist[i].listItemContainer.gameObject, showlist[i].itemName));
            }
            
            if (item)
            {
                var componentArray = item.GetComponentsInChildren(typeof(UIListItem), true);
                var component = null as UIListItem;
                foreach (UIListItem uIListItem in componentArray)
                {
                    component = uIListItem;
                }
                SetWeaponBonus(component.transform, showlist[i].itemValue, showlist[i].statusEffect);
                var itemIcon = (DungeonIcon) component.GetComponent(typeof(DungeonIcon));
                if (itemIcon)
                {
                    itemIcon.gItem = showlist[i];
                }
                
                var equippedIconTransform = component.transform.Find("EquippedIcon");
                if (equippedIconTransform)
                {
                    item.RemoveChild(equippedIconTransform.gameObject);
                    UnityEngine.Object.DestroyImmediate(equippedIconTransform.gameObject);
                }
                
                var levelTransform = component.transform.Find("levelRequired_text");
                if (levelTransform)
                {
                    var levelRequiredText = (SpriteText) levelTransform.GetComponent(typeof(SpriteText));
                    levelRequiredText.Text = "Lv. " + showlist[i].itemLevelRequired;
                }
                
                component.AddValueChangedDelegate(obj => PurchaseItem((UIListItem) obj));
                var priceButton = component.transform.Find("price_text");
                if (priceButton)
                {
                    var priceText = (SpriteText) priceButton.GetComponent(typeof(SpriteText));
                    if (priceText)
                    {
                        if (showlist[i].storePrice > PlayerPrefs.GetInt("GoldAmount"))
                        {
                            priceText.Text = string.Empty + Color.red + showlist[i].storePrice;
                        }
                        else
                        {
                            priceText.Text = string.Empty + showlist[i].storePrice;
                        }
                    }
                }
            }
            
            i += 1;
        }
    }
    
    /// <summary>
    /// Lists every potion in the loot table regardless of character or past purchases, because
    /// potions stack; each row shows how many the player has bought. The character buttons are
    /// hidden because currentUser plays no part here.
    /// </summary>
    public virtual void LoadPotionStore()
    {
        button_Aegon.active = false;
        button_Payter.active = false;
        button_Failston.active = false;
        button_Roy.active = false;
        var inventory = gInventory.gLootTable;
        currentStore = Stores.Potion;
        goldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        var purchasedPotions = PlayerPrefsX.GetIntArray("PurchasedPotions");
        // Parallel arrays: PurchasedPotions holds potion IDs and PurchasedPotionCount holds the
        // count at the same index. For example, [7, 9] with [2, 1] means two of ID 7 and one of ID
        // 9.
        var purchasedPotionCount = PlayerPrefsX.GetIntArray("PurchasedPotionCount");
        gStoreList.ClearList(true);
        var desiredType = ItemTypes.Potion;
        UIListItemContainer item = null;
        var listItemsTemp = new Array();
        Debug.Log("Inventory Length: " + inventory.Length);
        {
            var j = 0;
            while (j < inventory.Length)
            {
                item = null;
                if (inventory[j].itemType == desiredType)
                {
                    listItemsTemp.Push(inventory[j]);
                }
                
                j += 1;
            }
        }
        var showlist = ((DungeonItem[]) listItemsTemp.ToBuiltin(typeof(DungeonItem)));
        // Groups potions by potionType, then orders them by ascending itemValue within each type.
        System.Array.Sort<DungeonItem>(showlist, ComparePotions);
        var i = 0;
        while (i < showlist.Length)
        {
            // No filter here, so every potion gets a row.
            item = ((UIListItemContainer) gStoreList.CreateItem(showlist[i].listItemContainer.gameObject, showlist[i].itemName));
            if (item)
            {
                var componentArray = item.GetComponentsInChildren(typeof(UIListItem), true);
                var component = null as UIListItem;
                foreach (UIListItem uIListItem in componentArray)
                {
                    component = uIListItem;
                }
                var idx = 0;
                // Finds the potion's index in the ID array. With the example above, ID 9 sits at
                // index 1 and its row shows a count of 1.
                while (idx < purchasedPotions.Length)
                {
                    if (purchasedPotions[idx] == showlist[i].itemID)
                    {
                        SetItemCount(component.transform, purchasedPotionCount[idx]);
                        break;
                    }
                    
                    idx += 1;
                }
                // The loop reached the end without a match, meaning the potion was never bought,
                // so the count shows 0.
                if (idx == purchasedPotions.Length)
                {
                    SetItemCount(component.transform, 0);
                }
                
                // Potion text depends on potionType and uses itemDuration instead of a status
                // effect.
                SetPotionBonus(component.transform, showlist[i].itemValue, showlist[i].itemDuration, showlist[i].potionType);
                var itemIcon = (DungeonIcon) component.GetComponent(typeof(DungeonIcon));
                if (itemIcon)
                {
                    itemIcon.gItem = showlist[i];
                }
                
                component.AddValueChangedDelegate(obj => PurchaseItem((UIListItem) obj));
                var priceButton = component.transform.Find("price_text");
                if (priceButton)
                {
                    var priceText = (SpriteText) priceButton.GetComponent(typeof(SpriteText));
                    if (priceText)
                    {
                        if (showlist[i].storePrice > PlayerPrefs.GetInt("GoldAmount"))
                        {
                            priceText.Text = string.Empty + Color.red + showlist[i].storePrice;
                        }
                        else
                        {
                            priceText.Text = string.Empty + showlist[i].storePrice;
                        }
                    }
                }
            }
            
            i += 1;
        }
    }
    
    /// <summary>
    /// Comparison for Array.Sort, where a negative result puts x first. It orders by itemValue and
    /// uses storePrice only when the values tie, so the cheaper of two equal-value items comes
    /// first.
    /// </summary>
    public virtual int CompareWeaponsArmor(DungeonItem x, DungeonItem y)
    {
        var aspot = x.itemValue.CompareTo(y.itemValue);
        if (aspot == 0)
        {
            aspot = x.storePrice.CompareTo(y.storePrice);
        }
        
        return aspot;
    }
    
    /// <summary>
    /// Orders by the underlying PotionTypes value, then by itemValue, so potions of one type sit
    /// together from lowest to highest itemValue.
    /// </summary>
    public virtual int ComparePotions(DungeonItem x, DungeonItem y)
    {
        var aspot = x.potionType.CompareTo(y.potionType);
        if (aspot == 0)
        {
            aspot = x.itemValue.CompareTo(y.itemValue);
        }
        
        return aspot;
    }
    
    /// <summary>
    /// Writes count into the row's count_text child; a row without that child is left unchanged.
    /// </summary>
    public virtual void SetItemCount(Transform @object, int count)
    {
        var countTransform = @object.Find("count_text");
        if (countTransform)
        {
            var countText = (SpriteText) countTransform.GetComponent(typeof(SpriteText));
            if (countText)
            {
                countText.Text = count.ToString();
            }
        }
    }
    
    /// <summary>
    /// Builds bonus_text as "+bonus" plus an optional resistance. For example, bonus 8 with ICE at
    /// hitChance 30 gives "+8, 30% Resist Frz". A status type not listed here adds nothing after
    /// the bonus.
    /// </summary>
    public virtual void SetArmorBonus(Transform @object, int itemBonus, StatusEffect statusEffect)
    {
        var descTransform = @object.Find("bonus_text");
        if (descTransform)
        {
            var descText = (SpriteText) descTransform.GetComponent(typeof(SpriteText));
            if (descText)
            {
                descText.Text = "+" + itemBonus;
                var statusType = statusEffect.statusType;
                if (statusType == statusEffects.FIRE)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist Ign";
                }
                else if (statusType == statusEffects.ICE)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist Frz";
                }
                else if (statusType == statusEffects.POISON)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist Psn";
                }
                else if (statusType == statusEffects.STUN)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist Stun";
                }
                else if (statusType == statusEffects.KNOCKBACK)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist Knockback";
                }
                else if (statusType == statusEffects.STATUSIMMUNE)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Resist All";
                }
            }
        }
    }
    
    /// <summary>
    /// Same layout as SetArmorBonus, but it describes on-hit effects, and the StatusEffect fields
    /// shown depend on the type. For example, FIRE with hitChance 25 and minDamage 3 on bonus 12
    /// gives "+12, 25% Ign +3", while GOLDSTEAL appends the minDamage-maxDamage range.
    /// </summary>
    public virtual void SetWeaponBonus(Transform @object, int itemBonus, StatusEffect statusEffect)
    {
        var descTransform = @object.Find("bonus_text");
        if (descTransform)
        {
            var descText = (SpriteText) descTransform.GetComponent(typeof(SpriteText));
            if (descText)
            {
                descText.Text = "+" + itemBonus;
                var statusType = statusEffect.statusType;
                if (statusType == statusEffects.FIRE)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Ign +" + statusEffect.minDamage;
                }
                else if (statusType == statusEffects.ICE)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Frz +" + statusEffect.minDamage;
                }
                else if (statusType == statusEffects.POISON)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Psn +" + statusEffect.minDamage;
                }
                else if (statusType == statusEffects.STUN)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Stun, " + statusEffect.turnDuration + " Trn";
                }
                else if (statusType == statusEffects.GOLDSTEAL)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Gold, " + statusEffect.minDamage + "-" + statusEffect.maxDamage;
                }
                else if (statusType == statusEffects.LIFESTEAL)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Life Steal";
                }
                else if (statusType == statusEffects.RESTOREATTACK)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Restore Atk";
                }
                else if (statusType == statusEffects.KNOCKBACK)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Push, +" + statusEffect.turnDuration;
                }
                else if (statusType == statusEffects.DOUBLEATTACK)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% Double Atk";
                }
                else if (statusType == statusEffects.MOVEBOOST)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% +" + statusEffect.minDamage + " Buff Mov";
                }
                else if (statusType == statusEffects.ATTACKBOOST)
                {
                    descText.Text = descText.Text + ", " + statusEffect.hitChance + "% +" + statusEffect.minDamage + " Buff Atk";
                }
                else if (statusType == statusEffects.EQUIP_FORTIFYHEALTH)
                {
                    // The EQUIP_ effects show no hitChance, only the flat minDamage amount.
                    descText.Text = descText.Text + ", +" + statusEffect.minDamage + " Fortify HP";
                }
                else if (statusType == statusEffects.EQUIP_MOVEBOOST)
                {
                    descText.Text = descText.Text + ", +" + statusEffect.minDamage + " Move";
                }
                else if (statusType == statusEffects.EQUIP_DEFENSEBOOST)
                {
                    descText.Text = descText.Text + ", +" + statusEffect.minDamage + " Def";
                }
            }
        }
    }
    
    /// <summary>
    /// Replaces bonus_text entirely, chosen by potionType. For example, Strength with bonus 5 and
    /// duration 3 reads "+5 Str / 3 Turns". Healing and Cure ignore the duration, the last four
    /// types ignore both numbers, and a type not listed keeps the prefab's text.
    /// </summary>
    public virtual void SetPotionBonus(Transform @object, int itemBonus, int itemDuration, PotionTypes potionType)
    {
        var descTransform = @object.Find("bonus_text");
        if (descTransform)
        {
            var descText = (SpriteText) descTransform.GetComponent(typeof(SpriteText));
            if (descText)
            {
                var selectedType = potionType;
                if (selectedType == PotionTypes.Healing)
                {
                    descText.Text = "+" + itemBonus + " HP";
                }
                else if (selectedType == PotionTypes.Cure)
                {
                    descText.Text = "-" + itemBonus + " Status Effects";
                }
                else if (selectedType == PotionTypes.Strength)
                {
                    descText.Text = "+" + itemBonus + " Str / " + itemDuration + " Turns";
                }
                else if (selectedType == PotionTypes.Defense)
                {
                    descText.Text = "+" + itemBonus + " Def / " + itemDuration + " Turns";
                }
                else if (selectedType == PotionTypes.Speed)
                {
                    descText.Text = "+" + itemBonus + " MP / " + itemDuration + " Turns";
                }
                else if (selectedType == PotionTypes.Fortify)
                {
                    descText.Text = "+" + itemBonus + " Max HP / " + itemDuration + " Turns";
                }
                else if (selectedType == PotionTypes.UnStun)
                {
                    descText.Text = "Unstuns";
                }
                else if (selectedType == PotionTypes.Thaw)
                {
                    descText.Text = "Removes Freeze";
                }
                else if (selectedType == PotionTypes.Douse)
                {
                    descText.Text = "Removes Fire";
                }
                else if (selectedType == PotionTypes.Antidote)
                {
                    descText.Text = "Removes Poison";
                }
            }
        }
    }
    
    /// <summary>
    /// The target of every store row's delegate. It takes the DungeonItem linked to the tapped row.
    /// If the player can afford it, the method fills the confirm panel and brings it in; otherwise
    /// it plays beepClip. It spends nothing; ConfirmPurchase does the spending.
    /// </summary>
    public virtual void PurchaseItem(UIListItem obj)
    {
        Debug.Log("PurchaseItem()");
        var item = (DungeonIcon) obj.GetComponent(typeof(DungeonIcon));
        // Kept in a field so that ConfirmPurchase, called later, knows what to buy.
        selectedPurchaseItem = item.gItem;
        Transform child = ezGUI.transform.Find("MainMenu/Purchase Confirm Panel/String_YouHave");
        SpriteText youHaveText = (SpriteText) child.GetComponent(typeof(SpriteText));
        child = ezGUI.transform.Find("MainMenu/Purchase Confirm Panel/String_Cost");
        SpriteText costText = (SpriteText) child.GetComponent(typeof(SpriteText));
        child = ezGUI.transform.Find("MainMenu/Purchase Confirm Panel/Label Name");
        SpriteText purchaseName = (SpriteText) child.GetComponent(typeof(SpriteText));
        // "Affordable" means gold at least equal to the price, so 120 gold buys an item priced at
        // 120.
        if (selectedPurchaseItem != null && PlayerPrefs.GetInt("GoldAmount") >= selectedPurchaseItem.storePrice)
        {
            purchaseName.Text = string.Empty + selectedPurchaseItem.itemName;
            youHaveText.Text = string.Empty + PlayerPrefs.GetInt("GoldAmount") + " Gold";
            costText.Text = string.Empty + selectedPurchaseItem.storePrice + " Gold";
            gPurchaseConfirmPanel.BringIn();
        }
        else
        {
            // Volume is taken from soundVol before each beep; PlayCoinSound keeps whatever volume
            // was set last.
            audio.volume = PlayerPrefs.GetFloat("soundVol");
            audio.PlayOneShot(beepClip);
        }
    }
    
    /// <summary>
    /// Completes the purchase of selectedPurchaseItem. It does not check gold again; that check
    /// lives only in PurchaseItem. Weapons and armor can be bought once: an ID already in the owned
    /// list returns at once, before any gold change, dismissal or reload. Potions stack instead.
    /// </summary>
    public virtual void ConfirmPurchase()
    {
        int[] purchasedWeapons = null;
        int[] purchasedPotions = null;
        Array tempArray = null;
        // Gold is read once at the start, and each branch stores nGoldAmount minus storePrice; 500
        // gold and an item priced at 120 store 380.
        var nGoldAmount = PlayerPrefs.GetInt("GoldAmount");
        Debug.Log("Attempting to Purchase");
        var i = 0;
        if (selectedPurchaseItem.itemType == ItemTypes.Weapon)
        {
            purchasedWeapons = PlayerPrefsX.GetIntArray("PurchasedWeapons");
            i = 0;
            while (i < purchasedWeapons.Length)
            {
                if (purchasedWeapons[i] == selectedPurchaseItem.itemID)
                {
                    return;
                }
                
                i += 1;
            }
            // Appends by converting to a growable Array and back, because an int[] has a fixed
            // length.
            tempArray = new Array(purchasedWeapons);
            tempArray.Push(selectedPurchaseItem.itemID);
            purchasedWeapons = ((int[]) tempArray.ToBuiltin(typeof(int)));
            PlayerPrefsX.SetIntArray("PurchasedWeapons", purchasedWeapons);
            PlayerPrefs.SetInt("GoldAmount", nGoldAmount - selectedPurchaseItem.storePrice);
            PlayCoinSound();
            if (gInventory)
            {
                // Hands the bought item to the inventory only when one exists in this scene; the
                // owned list above is saved either way.
                gInventory.AddInventory(selectedPurchaseItem);
            }
            
            Debug.Log("Purchased item " + selectedPurchaseItem.itemName + "!");
        }
        else if (selectedPurchaseItem.itemType == ItemTypes.Armor)
        {
            purchasedWeapons = PlayerPrefsX.GetIntArray("PurchasedArmor");
            i = 0;
            while (i < purchasedWeapons.Length)
            {
                if (purchasedWeapons[i] == selectedPurchaseItem.itemID)
                {
                    return;
                }
                
                i += 1;
            }
            tempArray = new Array(purchasedWeapons);
            tempArray.Push(selectedPurchaseItem.itemID);
            purchasedWeapons = ((int[]) tempArray.ToBuiltin(typeof(int)));
            PlayerPrefsX.SetIntArray("PurchasedArmor", purchasedWeapons);
            PlayerPrefs.SetInt("GoldAmount", nGoldAmount - selectedPurchaseItem.storePrice);
            PlayCoinSound();
            if (gInventory)
            {
                gInventory.AddInventory(selectedPurchaseItem);
            }
            
            Debug.Log("Purchased item " + selectedPurchaseItem.itemName + "!");
        }
        else if (selectedPurchaseItem.itemType == ItemTypes.Potion)
        {
            // In this branch purchasedWeapons holds potion IDs and purchasedPotions holds their
            // counts, index by index.
            purchasedWeapons = PlayerPrefsX.GetIntArray("PurchasedPotions");
            purchasedPotions = PlayerPrefsX.GetIntArray("PurchasedPotionCount");
            i = 0;
            while (i < purchasedWeapons.Length)
            {
                if (purchasedWeapons[i] == selectedPurchaseItem.itemID)
                {
                    break;
                }
                
                i += 1;
            }
            Debug.Log("# potions, i: " + purchasedWeapons.Length + ", " + i);
            // Not found, so the ID is appended with a count of 1 to both arrays, which keeps the
            // indices aligned. Buying ID 12 after [7, 9] with [2, 1] gives [7, 9, 12] with [2, 1,
            // 1].
            if (i == purchasedWeapons.Length)
            {
                tempArray = new Array(purchasedWeapons);
                tempArray.Push(selectedPurchaseItem.itemID);
                purchasedWeapons = ((int[]) tempArray.ToBuiltin(typeof(int)));
                PlayerPrefsX.SetIntArray("PurchasedPotions", purchasedWeapons);
                tempArray = new Array(purchasedPotions);
                tempArray.Push(1);
                purchasedPotions = ((int[]) tempArray.ToBuiltin(typeof(int)));
                PlayerPrefsX.SetIntArray("PurchasedPotionCount", purchasedPotions);
            }
            else
            {
                // Already bought, so the count is raised in place; buying ID 7 again turns [2, 1]
                // into [3, 1]. This branch does not pass potions to AddInventory.
                purchasedPotions[i] = purchasedPotions[i] + 1;
                PlayerPrefsX.SetIntArray("PurchasedPotionCount", purchasedPotions);
            }
            
            PlayerPrefs.SetInt("GoldAmount", nGoldAmount - selectedPurchaseItem.storePrice);
            PlayCoinSound();
            Debug.Log("Purchased item " + selectedPurchaseItem.itemName + "!");
        }
        
        if (gInventory) gInventory.AddGold(-selectedPurchaseItem.storePrice); // the level's gold, which a save writes back to GoldAmount, pays too
        gPurchaseConfirmPanel.Dismiss();
        // Dismissing the panel and then reloading redraws currentStore. A bought weapon or armor
        // row disappears, and potion counts and price checks use the new gold.
        ReloadStore();
        if (UIGamepadManager.Exists())
        {
            // When a gamepad manager exists, hover is reset after the panel change.
            StartCoroutine_Auto(UIGamepadManager.instance.ResetHover(true));
        }
    }
    
    /// <summary>
    /// The yes answer to the gold prompt: it swaps the prompt for the real-money storefront panel.
    /// </summary>
    public virtual void ConfirmGoldPrompt()
    {
        gGoldPurchasePromptPanel.Dismiss();
        mainMenuPanelMgr.BringIn("StoreKit StoreFront");
    }
    
    /// <summary>
    /// Cancels the confirm panel. selectedPurchaseItem keeps its value until the next PurchaseItem
    /// call.
    /// </summary>
    public virtual void DismissPurchasePanel()
    {
        gPurchaseConfirmPanel.Dismiss();
        if (UIGamepadManager.Exists())
        {
            StartCoroutine_Auto(UIGamepadManager.instance.ResetHover(true));
        }
    }
    
    /// <summary>
    /// The no answer to the gold prompt: it closes the prompt without opening the storefront.
    /// </summary>
    public virtual void DismissGoldPurchasePromptPanel()
    {
        gGoldPurchasePromptPanel.Dismiss();
        if (UIGamepadManager.Exists())
        {
            StartCoroutine_Auto(UIGamepadManager.instance.ResetHover(true));
        }
    }
    
    /// <summary>
    /// Re-runs the loader for the remembered currentStore; if no loader has run yet, the initial
    /// Stores.Weapon applies.
    /// </summary>
    public virtual void ReloadStore()
    {
        var store = currentStore;
        if (store == Stores.Weapon)
        {
            LoadWeaponStore();
        }
        else if (store == Stores.Armor)
        {
            LoadArmorStore();
        }
        else if (store == Stores.Potion)
        {
            LoadPotionStore();
        }
    }
    
    /// <summary>
    /// The character switches change only what the weapon and armor lists show; on the potion store
    /// the rebuild produces the same rows.
    /// </summary>
    public virtual void SwitchToAegon()
    {
        currentUser = 1;
        ReloadStore();
    }
    
    public virtual void SwitchToPayter()
    {
        currentUser = 3;
        ReloadStore();
    }
    
    public virtual void SwitchToRoy()
    {
        Debug.Log("Switching to Roy");
        currentUser = 2;
        ReloadStore();
    }
    
    public virtual void SwitchToFailston()
    {
        currentUser = 4;
        ReloadStore();
    }
    
    /// <summary>
    /// Opens the gold storefront, or the Store Unavailable panel when payments are off. On non-OUYA
    /// devices outside the "00 Main Menu" scene, it first reads the saved AndroidCanMakePayments
    /// flag, which can only turn canMakePayments on.
    /// </summary>
    public virtual void LoadIAPStore()
    {
        if (!SystemInfo.deviceModel.Contains("OUYA") && Application.loadedLevelName != "00 Main Menu")
        {
            Debug.Log("Not in main menu, checking player prefs to see if we can purchase.");
            if (PlayerPrefs.GetInt("AndroidCanMakePayments") == 1)
            {
                canMakePayments = true;
            }
            
        }
        
        Debug.Log("StoreKit canMakePayments: " + canMakePayments);
        if (!canMakePayments)
        {
            AppStoreDown();
        }
        else
        {
            // The Loading Panel shows before the inventory query, and LoadIAPStore2 then replaces
            // it with the storefront.
            mainMenuPanelMgr.BringIn("Loading Panel");
            if (!SystemInfo.deviceModel.Contains("OUYA"))
            {
                // Products are queried in the same order in which PurchaseButton1 to
                // PurchaseButton5 buy them.
                string[] productList = new string[]{"dc_1000gold", "dc_7500gold", "dc_20kgold", "dc_50kgold", "dc_200kgold"};
                GoogleIAB.queryInventory(productList);
            }
            
            if (canMakePayments)
            {
                LoadIAPStore2();
            }
            else
            {
                AppStoreDown();
            }
        }
    }
    
    /// <summary>
    /// In scene index 1, it initializes GoogleIAB and sets the saved payments flag to 0 until
    /// BillingSupported changes it. In any other scene, it only takes over a saved flag of 1,
    /// without initializing again.
    /// </summary>
    public virtual void InitAndroidIAP()
    {
        if (Application.loadedLevel == 1)
        {
            Debug.Log("Initializing Android Store");
            string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            GoogleIAB.init(base64EncodedPublicKey);
            PlayerPrefs.SetInt("AndroidCanMakePayments", 0);
        }
        else if (PlayerPrefs.GetInt("AndroidCanMakePayments") == 1)
        {
            canMakePayments = true;
        }
        
    }
    
    /// <summary>
    /// Turns payments on for this instance and saves the flag, so later scenes that read
    /// AndroidCanMakePayments also allow the storefront.
    /// </summary>
    public virtual void BillingSupported()
    {
        Debug.Log("StoreHandler Android - Can Make Payments setting to true");
        canMakePayments = true;
        PlayerPrefs.SetInt("AndroidCanMakePayments", 1);
    }
    
    /// <summary>
    /// Shows the storefront with the current gold and labels the five buttons from UI_STRINGS
    /// entries 0 to 4, in button order.
    /// </summary>
    public virtual void LoadIAPStore2()
    {
        mainMenuPanelMgr.BringIn("StoreKit StoreFront");
        Debug.Log("Bringing in StoreFront");
        purchaseStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            IAP_Button1.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 0);
            IAP_Button2.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 1);
            IAP_Button3.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 2);
            IAP_Button4.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 3);
            IAP_Button5.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 4);
        }
        else
        {
            IAP_Button1.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 0);
            IAP_Button2.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 1);
            IAP_Button3.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 2);
            IAP_Button4.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 3);
            IAP_Button5.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI_STRINGS, 4);
        }
    }
    
    public virtual void LoadiOSFreeGoldStore()
    {
        mainMenuPanelMgr.BringIn("Store Free Gold iOS");
        iosStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
    }
    
    public virtual void LoadAndroidFreeGoldStore()
    {
        mainMenuPanelMgr.BringIn("Store Free Gold Android");
        androidStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
    }
    
    /// <summary>
    /// Shows the success panel and plays goldClip; no gold is changed here.
    /// </summary>
    public virtual void PurchaseComplete()
    {
        mainMenuPanelMgr.BringIn("Purchase Complete Panel");
        PlayCoinSound();
    }
    
    public virtual void PurchaseFailed()
    {
        mainMenuPanelMgr.BringIn("Purchase Failed Panel");
    }
    
    public virtual void AppStoreDown()
    {
        Debug.Log("App Store Down!");
        mainMenuPanelMgr.BringIn("Store Unavailable Panel");
    }
    
    /// <summary>
    /// Uses the AudioSource on this GameObject at whatever volume was set last, without reading
    /// soundVol.
    /// </summary>
    public virtual void PlayCoinSound()
    {
        audio.PlayOneShot(goldClip);
    }
    
    /// <summary>
    /// Each PurchaseButton method buys one gold pack: on OUYA by the OUYAChecker product name,
    /// elsewhere by the GoogleIAB ID also passed to queryInventory. The method only starts the
    /// purchase and changes no gold itself.
    /// </summary>
    public virtual void PurchaseButton1()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker.PurchaseProduct("DC_1000Gold");
        }
        else
        {
            GoogleIAB.purchaseProduct("dc_1000gold");
        }
    }
    
    public virtual void PurchaseButton2()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker.PurchaseProduct("DC_7500Gold");
        }
        else
        {
            GoogleIAB.purchaseProduct("dc_7500gold");
        }
    }
    
    public virtual void PurchaseButton3()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker.PurchaseProduct("DC_20000Gold");
        }
        else
        {
            GoogleIAB.purchaseProduct("dc_20kgold");
        }
    }
    
    public virtual void PurchaseButton4()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker.PurchaseProduct("DC_50000Gold");
        }
        else
        {
            GoogleIAB.purchaseProduct("dc_50kgold");
        }
    }
    
    public virtual void PurchaseButton5()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            ouyaChecker.PurchaseProduct("DC_200000Gold");
        }
        else
        {
            GoogleIAB.purchaseProduct("dc_200kgold");
        }
    }
    
    public virtual void RemoveAds()
    {
        Debug.Log("Remove Ads!");
    }
    
    /// <summary>
    /// Prepares the store panel. OUYA devices allow payments outright, while other devices go
    /// through InitAndroidIAP. The Android free-gold and remove-ads buttons are switched off if
    /// active, and then the main gold label is refreshed.
    /// </summary>
    public virtual void CheckStoreForFirstTime()
    {
        if (SystemInfo.deviceModel.Contains("OUYA"))
        {
            canMakePayments = true;
        }
        else
        {
            InitAndroidIAP();
        }
        
        // GameObject.Find returns only active objects, so a button that is already hidden is not
        // found and is left alone.
        GameObject AndroidGoldButton = GameObject.Find("MainMenu/Store Potion Weapon Panel/Button Free Gold Android");
        if (AndroidGoldButton && AndroidGoldButton.activeInHierarchy)
        {
            AndroidGoldButton.SetActive(false);
        }
        
        AndroidGoldButton = GameObject.Find("MainMenu/Store Potion Weapon Panel/Button Remove Ads");
        if (AndroidGoldButton && AndroidGoldButton.activeInHierarchy)
        {
            AndroidGoldButton.SetActive(false);
        }
        
        Debug.Log("Loading Store: " + PlayerPrefs.GetInt("GoldAmount"));
        mainStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
    }
    
    /// <summary>
    /// Refreshes only the main gold label, skipping the payment setup that CheckStoreForFirstTime
    /// does.
    /// </summary>
    public virtual void LoadStoreFromLimbo()
    {
        Debug.Log("Loading Store: " + PlayerPrefs.GetInt("GoldAmount"));
        mainStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
    }
    
    public virtual void OnApplicationPause(bool focus)
    {
    }
    
    /// <summary>
    /// Rewrites the three gold labels from GoldAmount; call it after gold changes by any route that
    /// doesn't reload a store.
    /// </summary>
    public virtual void ResetGoldAmount()
    {
        goldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        mainStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
        purchaseStoreGoldIcon.Text = "x " + PlayerPrefs.GetInt("GoldAmount");
    }
    
    public virtual void ShowOfferWall()
    {
    }
    
    /// <summary>
    /// Marks that GoBack must return to the inventory by dismissing the menu panels.
    /// </summary>
    public virtual void CameFromInventory()
    {
        bCameFromInventory = true;
    }
    
    /// <summary>
    /// Marks a return to the pause menu and runs the first-time store setup, including the payment
    /// checks.
    /// </summary>
    public virtual void CameFromPause()
    {
        bCameFromInventory = false;
        CheckStoreForFirstTime();
    }
    
    /// <summary>
    /// Leaves the store for the place it was entered from. Coming from the inventory, hover is
    /// cleared before the panel manager dismisses and reset afterwards, when a gamepad manager
    /// exists. Otherwise it brings in the Pause Panel.
    /// </summary>
    public virtual void GoBack()
    {
        if (bCameFromInventory)
        {
            if (UIGamepadManager.Exists())
            {
                UIGamepadManager.instance.ClearHover();
            }
            
            mainMenuPanelMgr.Dismiss();
            if (UIGamepadManager.Exists())
            {
                StartCoroutine_Auto(UIGamepadManager.instance.ResetHover(true));
            }
            
        }
        else
        {
            mainMenuPanelMgr.BringIn("Pause Panel");
        }
    }

    public virtual void Main()
    {
    }

    public StoreHandler()
    {
    }
}
