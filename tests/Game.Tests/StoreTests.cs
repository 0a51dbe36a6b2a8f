/*
 * Each test begins with Start(scene, gold). Start resets the world, stores the gold in PlayerPrefs
 * and sets the program up. It then loads the menu or a level, waits until the interface takes
 * input, and keeps that scene's DungeonInventory in a shared field. The helpers act on paths under
 * "EZ GUI" and run two frames after each tap so the handlers finish. Buy chains one purchase: open
 * a store category, pick a row, confirm, go back. Tests then check the PlayerPrefs purchase
 * arrays, the gold left, inventory IDs and the text on the character card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Items, equipment, potions and the store, played as the host plays them: the store is the interface's StoreHandler
// (in the main menu and in a level's pause menu), its goods the Inventory's loot table (host/LevelBuilder.cs); the
// character card is the level's DungeonGUI. Gold reaches the store through the saved "GoldAmount".
public class StoreTests
{
	/// <summary>
	/// Shared with TestWorld and cleared by each Start.
	/// </summary>
	static List<string> reports => TestWorld.Reports;

	/// <summary>
	/// Points at the Inventory of the scene Start loaded, so a test that loads another level has to
	/// look it up again.
	/// </summary>
	static DungeonInventory inventory;

	// The main menu (0) with its pause panel in, or a level (1) after its chapter intro; gold saved before.
	static void Start(int scene, int gold)
	{
		TestWorld.Fresh();
		reports.Clear();
		MainMenuDriver.bLoadingFromInGame = false;
		PlayerPrefsScript.bQuitToMain = false;
		// The gold is written before the scene loads so the scene reads it on load.
		PlayerPrefs.SetInt("GoldAmount", gold);
		Program.Setup();
		Application.LoadLevel(scene);
		Engine.Step();
		if (scene == 0)
		{
			// The menu needs 30 frames before Fire1 brings in its pause panel.
			Engine.Run(30);
			Press("Fire1");
			Engine.Run(2);
		}
		else
			Wait(8);
		// The menu and a level both hold an "Inventory" object.
		inventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
	}


	static GameObject Find(string path)
	{
		return GameObject.Find("EZ GUI").transform.Find(path).gameObject;
	}

	static void Tap(string path)
	{
		Assert.True(Find(path).GetComponent<AutoSpriteControlBase>().Tap(), path + " cannot be tapped");
		Engine.Run(2);
	}

	static void TapItem(string list, int i)
	{
		Assert.True(Find(list).GetComponent<UIScrollList>().TapItem(i), list + " has no item " + i);
		Engine.Run(2);
	}

	static bool Shown(string path)
	{
		return Find(path).activeInHierarchy;
	}

	static string[] Rows(string list)
	{
		var scroll = Find(list).GetComponent<UIScrollList>();
		// Rows are named after instantiated objects, hence the "(Clone)" suffix.
		return Enumerable.Range(0, scroll.Count).Select(i => scroll.GetItem(i).gameObject.name).ToArray();
	}

	static string Text(string path)
	{
		return Find(path).GetComponent<SpriteText>().Text;
	}

	/// <summary>
	/// Starts and ends on the Store Potion Weapon Panel, so purchases can be chained.
	/// </summary>
	static void Buy(string store, int row)
	{
		Tap("MainMenu/Store Potion Weapon Panel/" + store);
		TapItem("MainMenu/Store Panel/Store List", row);
		Tap("MainMenu/Purchase Confirm Panel/Yes Button");
		Tap("MainMenu/Store Panel/Back Button");
	}

	const string Card = "CharacterCardMenu/Background/";

	[Fact]
	public void AWeaponBoughtInTheLevelIsEquippedAndChangesTheHerosStats()
	{
		Start(1, 25);
		Tap("HUD/PauseButton");
		Tap("MainMenu/Pause Panel/Store");
		// Row 1 is the Broadsword, ID 6: 25 gold minus its price leaves 5.
		Buy("Weapons", 1);
		Assert.Equal(new[] { 6 }, PlayerPrefsX.GetIntArray("PurchasedWeapons"));
		Assert.Equal(5, PlayerPrefs.GetInt("GoldAmount"));
		Assert.Contains(6, inventory.gInventoryIDList);
		Tap("MainMenu/Store Potion Weapon Panel/Back Button");
		// Saving must not bring the spent gold back.
		Tap("MainMenu/Pause Panel/Save Game");     // the gold spent stays spent
		Assert.Equal(5, PlayerPrefs.GetInt("GoldAmount"));

		Tap("Game Panel Manager/Notification Panel/Back Button");
		Tap("HUD/InvButton");
		// NextButton moves the card to Aegon.
		Tap(Card + "NextButton");
		Assert.Equal("Aegon", Text(Card + "PlayerName"));
		Tap(Card + "CardTabs/TabButtons/TabButton_1");
		Assert.Equal(new[] { "Iron Sword(Clone)", "Broadsword(Clone)" }, Rows(Card + "CardTabs/Tab_1/InventoryList"));
		// Equipping row 1 swaps the weapons: ID 6 goes on Aegon and the sword he had, ID 3, goes
		// back into the inventory.
		TapItem(Card + "CardTabs/Tab_1/InventoryList", 1);
		var aegon = GameObject.Find("Dungeon/Dynamic/Aegon");
		Assert.Equal(6, aegon.GetComponent<PlayerInfo>().gEquippedWeaponID);
		Assert.Equal(3, aegon.GetComponent<EntityInfo>().stats.defense);
		Assert.Equal(new[] { 3 }, inventory.gInventoryIDList);   // the old sword went back
		Tap(Card + "CardTabs/TabButtons/TabButton_0");
		// The label shows the total, then base plus bonus: 4 + 3 = 7.
		Assert.Equal("7 (4+3)", Text(Card + "CardTabs/Tab_0/Stats/Strength_FillLabel"));
		Assert.Equal("3 (2+1)", Text(Card + "CardTabs/Tab_0/Stats/Defense_FillLabel"));
		// Neither exceptions nor host reports may appear.
		Assert.DoesNotContain(reports, r => r.StartsWith("exception") || r.StartsWith("host"));
	}

	[Fact]
	public void FoundAndBoughtPotionsAreDrunkFromTheCard()
	{
		Start(1, 0);
		// Item 2 is added as a found potion; Roy at 10 health is later healed by 10.
		inventory.AddInventory(inventory.GetItemByID(2));
		// The two arrays run in parallel: potion ID 12, with 2 in stock.
		PlayerPrefsX.SetIntArray("PurchasedPotions", new[] { 12 });
		PlayerPrefsX.SetIntArray("PurchasedPotionCount", new[] { 2 });
		var roy = GameObject.Find("Dungeon/Dynamic/Roy").GetComponent<EntityInfo>();
		roy.curHealth = 10;
		Tap("HUD/InvButton");
		Tap(Card + "CardTabs/TabButtons/TabButton_3");
		TapItem(Card + "CardTabs/Tab_3/InventoryList", 0);
		Assert.Equal("+10 [DUNGEONGUI 147]", Text("Game Panel Manager/Potion Panel/EffectText"));
		Tap("Game Panel Manager/Potion Panel/Use Button");
		Assert.Equal(20, roy.curHealth);   // one drink, once
		// The found potion is used up, leaving the inventory empty.
		Assert.Empty(inventory.gInventoryIDList);
		Assert.False(Shown("Game Panel Manager/Potion Panel"));

		// A frame lets the potion panel close before the card is opened again.
		Wait(1);
		Tap("HUD/InvButton");
		Tap(Card + "CardTabs/TabButtons/TabButton_3");
		Tap(Card + "CardTabs/Tab_3/TabButton_Purchased");
		TapItem(Card + "CardTabs/Tab_3/InventoryList", 0);
		Tap("Game Panel Manager/Potion Panel/Use Button");
		// Drinking a bought potion lowers its stored count from 2 to 1.
		Assert.Equal(new[] { 1 }, PlayerPrefsX.GetIntArray("PurchasedPotionCount"));
		// The flask adds 2 strength, which the card shows as 5 (3+2).
		Assert.Equal(2, roy.GetCurrentFlaskEffect((int)PotionTypes.Strength));
		Wait(1);
		Tap("HUD/InvButton");
		Assert.Equal("5 (3+2)", Text(Card + "CardTabs/Tab_0/Stats/Strength_FillLabel"));
	}

	[Fact]
	public void EachHeroHasHisGoodsWeakestFirstAndPotionsAreForAll()
	{
		Start(0, 0);
		Tap("MainMenu/Pause Panel/Store");
		Tap("MainMenu/Store Potion Weapon Panel/Weapons");
		// Aegon's list is shown first, weakest first; each hero button then lists only that hero's
		// goods.
		Assert.Equal(new[] { "Short Sword(Clone)", "Broadsword(Clone)" }, Rows("MainMenu/Store Panel/Store List"));
		Tap("MainMenu/Store Panel/Button_Roy");
		Assert.Equal(new[] { "Longbow(Clone)" }, Rows("MainMenu/Store Panel/Store List"));
		Tap("MainMenu/Store Panel/Button_Payter");
		Assert.Equal(new[] { "Oak Staff(Clone)" }, Rows("MainMenu/Store Panel/Store List"));
		Tap("MainMenu/Store Panel/Button_Failston");
		Assert.Equal(new[] { "Throwing Knives(Clone)" }, Rows("MainMenu/Store Panel/Store List"));
		Tap("MainMenu/Store Panel/Back Button");
		Tap("MainMenu/Store Potion Weapon Panel/Potions");
		Assert.Equal(new[] { "Healing Potion(Clone)", "Strength Potion(Clone)" }, Rows("MainMenu/Store Panel/Store List"));
		// Potions are for every hero, so the hero buttons are hidden.
		Assert.False(Shown("MainMenu/Store Panel/Button_Roy"));
	}

	[Fact]
	public void TooLittleGoldBuysNothing()
	{
		Start(0, 50);
		Tap("MainMenu/Pause Panel/Store");
		Tap("MainMenu/Store Potion Weapon Panel/Armor");
		TapItem("MainMenu/Store Panel/Store List", 0);   // chain mail, 60
		// 50 gold cannot pay 60, so the confirm panel never opens and nothing is recorded or
		// spent.
		Assert.False(Shown("MainMenu/Purchase Confirm Panel"));
		Assert.Empty(PlayerPrefsX.GetIntArray("PurchasedArmor"));
		Assert.Equal(50, PlayerPrefs.GetInt("GoldAmount"));
	}

	[Fact]
	public void WhatTheMenuSoldIsInTheNextLevelsInventory()
	{
		Start(0, 50);
		Tap("MainMenu/Pause Panel/Store");
		Tap("MainMenu/Store Potion Weapon Panel/Armor");
		Tap("MainMenu/Store Panel/Button_Roy");
		TapItem("MainMenu/Store Panel/Store List", 0);   // Roy's leather jerkin, 15
		Tap("MainMenu/Purchase Confirm Panel/Yes Button");
		// Armor ID 9 is recorded, and 50 − 15 = 35 gold is carried into the next level.
		Assert.Equal(new[] { 9 }, PlayerPrefsX.GetIntArray("PurchasedArmor"));
		Assert.Empty(Rows("MainMenu/Store Panel/Store List"));   // a piece bought leaves the store
		Tap("MainMenu/Store Panel/Back Button");
		Tap("MainMenu/Store Potion Weapon Panel/Back Button");
		Tap("MainMenu/Pause Panel/New Game");
		Tap("MainMenu/Confirm Difficulty Panel/Medium");
		Wait(8);
		// The new level holds its own Inventory object.
		inventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
		Assert.Equal(new[] { 9 }, inventory.gInventoryIDList);
		Assert.Equal(35, inventory.gGoldAmount);
	}

	[Fact]
	public void InAppPurchasesAreRefusedAndCreditNoGold()
	{
		Start(1, 40);
		Tap("HUD/PauseButton");
		Tap("MainMenu/Pause Panel/Store");
		Tap("MainMenu/Store Potion Weapon Panel/Button Gold");
		Assert.True(Shown("MainMenu/Store Unavailable Panel"));
		// The store opens the unavailable panel while billing reports it is not supported.
		Assert.Contains("billing init: billing not supported", reports);

		var store = GameObject.Find("EZ GUI/StoreHandler").GetComponent<StoreHandler>();
		store.BillingSupported();   // as if the billing service had said it could take payments
		Tap("MainMenu/Store Unavailable Panel/Back Button");
		Tap("MainMenu/Store Potion Weapon Panel/Button Gold");
		Assert.True(Shown("MainMenu/StoreKit StoreFront"));
		for (int i = 1; i <= 5; i++)
			Tap("MainMenu/StoreKit StoreFront/Button" + i);
		// Each of the five packs fails with its own report, and the gold stays at 40.
		Assert.Equal(5, reports.Count(r => r.StartsWith("billing purchase") && r.EndsWith("failed: billing not supported")));
		Assert.Equal(40, PlayerPrefs.GetInt("GoldAmount"));
		Assert.True(Shown("MainMenu/StoreKit StoreFront"));
		Assert.False(Shown("MainMenu/Purchase Complete Panel"));
	}

	[Fact]
	public void TheStoreGoesBackWhereItWasOpened()
	{
		// Opened from the card, Back returns to the card; opened from the pause menu, it returns
		// to the Pause Panel.
		Start(1, 0);
		Tap("HUD/InvButton");
		Tap(Card + "StoreButton");
		Assert.True(Shown("MainMenu/Store Potion Weapon Panel"));
		Tap("MainMenu/Store Potion Weapon Panel/Back Button");
		Assert.False(Shown("MainMenu/Store Potion Weapon Panel"));
		Assert.False(Shown("MainMenu/Pause Panel"));
		Assert.True(Shown(Card + "CloseButton"));
		Tap(Card + "CloseButton");
		Wait(1);
		Tap("HUD/PauseButton");
		Tap("MainMenu/Pause Panel/Store");
		Tap("MainMenu/Store Potion Weapon Panel/Back Button");
		Assert.True(Shown("MainMenu/Pause Panel"));
	}
}
