/*
 * Builds and drives parts of the dungeon GUI: potion lists on the character card, the equipped
 * weapon and armor sockets, the loot popup, the lore parchment pages and the potion detail panel.
 * Potion entries created by PopulatePotions carry a DungeonIcon that points at their item data and
 * call ClickItem when pressed. ClickItem stores the chosen potion in potionToDrink and fills the
 * panel, whose Use button PopulatePotions has wired to DrinkPotion or DrinkPurchasedPotion. The
 * popups pause the game through gDM, hide the main HUD and set bBlockScreen, and closing them
 * undoes these steps. Lore text is kept in gParchmentString and paged through with
 * gParchmentIndex.
 */
using UnityEngine;

public partial class DungeonGUI : MonoBehaviour
{
	/// <summary>
	/// Fills the current tab's card scroll with potion entries, taken either from the saved
	/// purchased-potion arrays (bPurchased true) or from the potion-type items in the inventory
	/// list. Each entry gets a count, a bonus icon, a DungeonIcon that references the item
	/// definition, and a click delegate to ClickItem.
	/// </summary>
	public virtual void PopulatePotions( bool bPurchased )
	{
		// Populate the cards.
		DungeonItem[] items = (DungeonItem[])gInventory.gInventoryList.ToBuiltin( typeof(DungeonItem) );
		gCardScroll[3].ClearList( true );
	    UIListItemContainer item = null;
		Color fontColor = new Color(164f/255f, 23f/255f, 0f/255f, 255f/255f);

		if ( bPurchased )
		{
			// The two saved arrays are read as parallel arrays: entry i of one is an item ID and
			// entry i of the other is its count. For example, IDs {4,7} with counts {2,1} give two
			// entries that show 2 and 1.
			int[] potionIDs = PlayerPrefsX.GetIntArray("PurchasedPotions");
			int[] potionCounts = PlayerPrefsX.GetIntArray("PurchasedPotionCount");
			
			items = gInventory.gLootTable;
			for(int i = 0; i < potionIDs.Length; i++)
			{
				// The definition is looked up by the saved ID and then dereferenced at once, so
				// each saved ID needs a matching item in the inventory data.
				DungeonItem drink = gInventory.GetItemByID(potionIDs[i]);
				
				Debug.Log( "item: " + potionIDs[i] );
				Debug.Log( "inventory: " + drink.itemName );
				
					// The entry is cloned from the item's listItemContainer prefab and named after
					// itemName.
					item = (UIListItemContainer)gCardScroll[gCurrentTab].CreateItem( drink.listItemContainer.gameObject, drink.itemName );
				
				Component[] childComponents = item.GetComponentsInChildren( typeof(UIListItem), true );
				UIListItem button = null;
				// Inactive children are included in the search, and the loop keeps only the last
				// UIListItem returned, which then serves as the button for the count, bonus and
				// click wiring.
				foreach ( UIListItem list in childComponents ) button = list;
				
				SetPotionItemCount( button.transform, potionCounts[i] );
				SetPotionBonus( button.transform, drink );
				
				// Set the icon info to reference the original data.
				DungeonIcon diconInfo = button.GetComponent(typeof(DungeonIcon)) as DungeonIcon;
				// ClickItem later reads this reference to learn which item the pressed button
				// stands for.
				if ( diconInfo ) diconInfo.gItem = drink;
					
				button.AddValueChangedDelegate( obj => ClickItem( (UIListItem)obj ) );
				Transform diButtonTransform = gPotionPanelTransform.Find("Use Button");
				UIButton diButton = diButtonTransform.GetComponent(typeof(UIButton)) as UIButton;
				// The same Use button on the potion panel is assigned on every pass, so this
				// branch leaves it calling DrinkPurchasedPotion.
				diButton.SetValueChangedDelegate( obj => DrinkPurchasedPotion() );
				
				// ClickItem reads this flag to decide whether to show the warning labels. It
				// changes only when an entry is created, so an empty list leaves its earlier value
				// in place.
				bLookingAtPurchasedPotions = true;
			}
		}
		else
		{
			for(int i = 0; i < items.Length; i++ )
			{
				item = null;
				DungeonItem drink = null;
				// Only potion-type inventory items produce an entry; for any other item, item
				// stays null and the check below skips it.
				if ( items[i].itemType == ItemTypes.Potion )
				{
					// The definition comes from the master lookup by ID, while the count shown
					// comes from the inventory entry itself.
					drink = gInventory.GetItemByID(items[i].itemID);
					item = (UIListItemContainer)gCardScroll[gCurrentTab].CreateItem( drink.listItemContainer.gameObject, items[i].itemName );
				}
				
				if ( item )
				{
					Component[] childComponents = item.GetComponentsInChildren( typeof(UIListItem), true );
					UIListItem button = null;
					foreach ( UIListItem list in childComponents ) button = list;
					
					SetPotionItemCount( button.transform, items[i].itemCount );
				
					// Find any bonuses the item may give you.
					// This function will set true/false for the bonus icon.
					SetPotionBonus( button.transform, drink );
					
					// Set the icon info to reference the original data.
					DungeonIcon diconInfo = button.GetComponent(typeof(DungeonIcon)) as DungeonIcon;
					if ( diconInfo ) diconInfo.gItem = drink;
					
					// Turn off the icons, these are special.
					Transform equippedToggle = item.transform.Find("EquippedIcon");
					// The equipped marker is switched off on potion entries.
					if ( equippedToggle ) equippedToggle.gameObject.active = false;
						
					button.AddValueChangedDelegate( obj => ClickItem( (UIListItem)obj ) );
					Transform diButtonTransform = gPotionPanelTransform.Find("Use Button");
					UIButton diButton = diButtonTransform.GetComponent(typeof(UIButton)) as UIButton;
					// The Use button is rebound here, so after a regular list has been built it
					// calls DrinkPotion.
					diButton.SetValueChangedDelegate( obj => DrinkPotion() );
					
					bLookingAtPurchasedPotions = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the weapon or armor socket of the current tab and rebuilds a display-only icon for
	/// what the PlayerInfo on gCardEntity has equipped. Any other ItemTypes value returns without
	/// touching the card.
	/// </summary>
	public virtual void PopulateEquippedItem( ItemTypes equipType )
	{
		PlayerInfo pi = gCardEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		Transform iParent = null;
		DungeonItem iItem = null;
		
		Transform socketToCheck = null;
		
		switch( equipType )
		{
		case ItemTypes.Weapon:
			socketToCheck = gCardWeapon[gCurrentTab];
			iParent = gCardWeapon[gCurrentTab];
			iItem = pi.GetEquippedWeapon();
			break;
		case ItemTypes.Armor:
			socketToCheck = gCardArmor[gCurrentTab];
			iParent = gCardArmor[gCurrentTab];
			iItem = pi.GetEquippedArmor();
			break;
		default:
			return;
		}
		
		// Make sure we are all cleaned up.
		if ( !socketToCheck ) return;

		// The array of Transforms includes the socket's own Transform, so the loop below skips it
		// and destroys only the descendants.
		Component[] children = socketToCheck.GetComponentsInChildren(typeof(Transform));

		foreach ( Transform child in children )	if ( child != socketToCheck ) DestroyObject( child.gameObject );
		
		// Create the icon.
		if ( iItem != null )
		{
			// Get the top level transform from the item.
			GameObject itemGameObj = (GameObject)Instantiate( iItem.listItemContainer.gameObject, iParent.position, iParent.rotation );
			
			// Get the object so we can adjust the text.
			IUIListObject listObj = itemGameObj.GetComponent(typeof(IUIListObject)) as IUIListObject;
			
			// Get the current color of the field.
			Color fontColor = new Color(164f/255f, 23f/255f, 0f/255f, 255f/255f);
			
			// Find the UIListItem bg so we can change the text.
			Component[] childComponents = itemGameObj.GetComponentsInChildren( typeof(UIListItem), true );
			// The clone is made at the socket's position and rotation and parented to the socket
			// further down; the last UIListItem under it serves as the button.
			UIListItem button = null;
			foreach ( UIListItem obj in childComponents ) button = obj;

			// Find the level badge, and destroy it, so its not showing off of the icon sheet.
			Debug.Log ("PopulateEquippedItem() - Removing Level Badge");
			// Both badge parts are found by name as direct children of the button, and both must
			// exist before either is changed.
			Transform levelBadgeBG = button.transform.Find("levelRequired_bg");
			Transform levelBadgeText = button.transform.Find("levelRequired_text");
			
			if ( levelBadgeBG && levelBadgeText )
			{
				SpriteText levelBadgeSpriteText  = levelBadgeText.GetComponent(typeof(SpriteText)) as SpriteText;
				// The badge background is removed immediately, while the text object stays and is
				// blanked to a single space.
				DestroyImmediate( levelBadgeBG.gameObject );
				levelBadgeSpriteText.Text = " ";
			}
	
			
			// Setup the text.
			listObj.Text = fontColor + iItem.itemName;
			// The icon is only for display, so its control is disabled to keep it from acting like
			// a list entry.
			listObj.controlIsEnabled = false;
			itemGameObj.transform.name = iItem.itemName;
			itemGameObj.transform.parent = iParent;
			
			// Weapons get the weapon bonus display; the only other case that reaches here is
			// Armor.
			if ( equipType == ItemTypes.Weapon )
				SetWeaponBonus( button.transform, iItem.itemValue, iItem.statusEffect );
			else
				SetArmorBonus( button.transform, iItem.itemValue, iItem.statusEffect );
		}
	}
	

	/// <summary>
	/// Opens or closes the loot popup depending on gMainHUDVisible. On open it pauses, hides the
	/// HUD, lists the chest's gold and items and adds them to the inventory; otherwise it resumes,
	/// restores the HUD, clears the list and turns off the cursor.
	/// </summary>
	public virtual void ToggleLootPopup( ChestInfo chestInfo )
	{
		if ( gMainHUD && gLootPopup )
		{
			if ( gMainHUDVisible )
			{
				// Pause game
				gDM.PauseGame( true );
				bBlockScreen = true;
				SetMainHUD( false, false, false );
							
				gLootPopup.gameObject.SetActiveRecursively( true );
	
	
				
				if ( chestInfo && gLootScroll )
				{
					UIListItemContainer item = null;
					// A gold entry appears only for a positive amount, labelled with the amount
					// followed by gGoldString, for example 25 followed by the gold suffix.
					if ( chestInfo.goldAmount > 0 && gInventory.goldIconContainer )
					{
						item = (UIListItemContainer)gLootScroll.CreateItem( gInventory.goldIconContainer.gameObject, chestInfo.goldAmount + gGoldString );
						
						SetItemCount( item.transform, 1 );
					
						if ( gInventory )
						{
							// Listed gold is granted at once and also added to the gold statistic
							// in gDM.
							gInventory.AddGold( chestInfo.goldAmount );
							gDM.statGoldAccrued = gDM.statGoldAccrued + chestInfo.goldAmount;
						}
					}
					
					// Loop through each loot object.
					DungeonItem item_ref = null;
					for ( int i = 0; i < chestInfo.lootInfo.Length; i++ )
					{
						// For each loot entry, the definition is looked up by ID and then copied,
						// and the copy takes the chest's count, so the shared definition keeps its
						// own count.
						item_ref = gInventory.GetItemByID( chestInfo.lootInfo[i].itemID );
						
						// Copy it so we don't mess with the main list
						item_ref = item_ref.CopyItem();
						item_ref.itemCount = chestInfo.lootInfo[i].itemCount;
						
						// An item whose definition has no icon container is neither shown nor
						// added to the inventory.
						if ( item_ref.itemIconContainer )
						{
							item = (UIListItemContainer)gLootScroll.CreateItem( item_ref.itemIconContainer.gameObject, item_ref.itemName );
							
							if ( item )
							{
								// Item count is on the background object of the list item.
								Component[] childComponents = item.GetComponentsInChildren( typeof(UIListItem), true );
								UIListItem button = null;
								
								// Get the last UIListItem from the childcomponents.
								foreach ( UIListItem obj in childComponents ) button = obj;
								
								// Item count is on the background object of the list item.
								SetItemCount( button.transform, item_ref.itemCount );
							}
							
							// Send it off to the inventory system.
							gInventory.AddInventory( item_ref );
						}
					}
				}
				
				// The slider is shown only when the list holds more than three entries; for
				// example gold plus three items makes four and shows it.
				if ( gLootSlider && gLootScroll.Count > 3 )
					gLootSlider.Hide(false);
				else
					gLootSlider.Hide(true);
			}
			else
			{
				gDM.PauseGame( false );
				bBlockScreen = false;
				SetMainHUD( true, true, true );
				gLootPopup.gameObject.SetActiveRecursively( false );
				// Clearing the list on close makes the next open start from an empty list.
				if ( gLootScroll ) gLootScroll.ClearList( true );
				
				// Turn the mouse look back on.
				TurnOffCursor();
			}
		}
		
		// This runs after either branch and even when the popup objects are missing, so the next
		// queued event always goes ahead.
		gDM.NextEventFromQueue();
	}
	
	
	/// <summary>
	/// Uses the same popup and the same open and close flow as ToggleLootPopup, but for an
	/// InteractiveStaticInfo. Here the gold is granted without a count label and without updating
	/// the gold statistic, and the close path neither turns off the cursor nor pulls the next
	/// queued event.
	/// </summary>
	public virtual void ToggleInteractivePopup( InteractiveStaticInfo interactiveInfo )
	{
		if ( gMainHUD && gLootPopup )
		{
			if ( gMainHUDVisible )
			{
				// Pause game
				gDM.PauseGame( true );
				bBlockScreen = true;
				SetMainHUD( false, false, false );
							
				gLootPopup.gameObject.SetActiveRecursively( true );
	
	
				
				if ( interactiveInfo && gLootScroll )
				{
					UIListItemContainer item = null;
					if ( interactiveInfo.goldAmount > 0 && gInventory.goldIconContainer )
					{
						gLootScroll.CreateItem( gInventory.goldIconContainer.gameObject, interactiveInfo.goldAmount + gGoldString );

						if ( gInventory )
						{
							gInventory.AddGold( interactiveInfo.goldAmount );
						}
					}
					
					// Loop through each loot object.
					DungeonItem item_ref = null;
					for ( int i = 0; i < interactiveInfo.lootInfo.Length; i++ )
					{
						item_ref = gInventory.GetItemByID( interactiveInfo.lootInfo[i].itemID );
						
						// Copy it so we don't mess with the main list
						item_ref = item_ref.CopyItem();
						item_ref.itemCount = interactiveInfo.lootInfo[i].itemCount;
						
						if ( item_ref.itemIconContainer )
						{
							item = (UIListItemContainer)gLootScroll.CreateItem( item_ref.itemIconContainer.gameObject, item_ref.itemName );
							
							if ( item )
							{
								// Item count is on the background object of the list item.
								Component[] childComponents = item.GetComponentsInChildren( typeof(UIListItem), true );
								UIListItem button = null;
								
								// Get the last UIListItem from the childcomponents.
								foreach ( UIListItem obj in childComponents ) button = obj;
								
								// Item count is on the background object of the list item.
								SetItemCount( button.transform, item_ref.itemCount );
							}
							
							// Send it off to the inventory system.
							gInventory.AddInventory( item_ref );
						}
					}
				}
				
				if ( gLootSlider && gLootScroll.Count > 3 )
					gLootSlider.Hide(false);
				else
					gLootSlider.Hide(true);
			}
			else
			{
				gDM.PauseGame( false );
				bBlockScreen = false;
				SetMainHUD( true, true, true );
				
				gLootPopup.gameObject.SetActiveRecursively( false );
				if ( gLootScroll ) gLootScroll.ClearList( true );
			}
		}
	}

	
	/// <summary>
	/// Each of these three toggles sets controlIsEnabled on a single HUD control, turning its input
	/// on or off.
	/// </summary>
	public virtual void ToggleInventoryButton( bool onOff )
	{
		gInvButton.controlIsEnabled = onOff;
	}


	public virtual void ToggleResetCameraButton( bool onOff )
	{
		gCameraResetButton.controlIsEnabled = onOff;
	}
	
	public virtual void ToggleAbilitySelect( bool onOff )
	{
		gAbilitySelect.controlIsEnabled = onOff;
	}
	
	
	/// <summary>
	/// Opening pauses, hides the HUD, brings in the ParchmentPopup panel and shows page 0 of the
	/// given text. Closing pulls the next queued event and unblocks input, then either reloads the
	/// level on game over or resumes the game and dismisses the panel.
	/// </summary>
	public virtual void ToggleLorePopup( bool onOff, string[] loreText )
	{
		if ( gMainHUD && gParchmentBG )
		{
			if ( onOff )
			{
				// Pause game
				gDM.PauseGame( true );
				bBlockScreen = true;
				SetMainHUD( false, false, false );
				
				gGamePanelManager.BringIn("ParchmentPopup");
				
				// The given array replaces any pages already stored.
				gParchmentString = loreText;
				SetParchmentText( 0 );
			}
			else
			{
				// If we have stuff on the queue, get it.
				gDM.NextEventFromQueue();
				
				gDM.SetBlockInput( false );
				
				if ( gDM.bGameOver )
				{
					// Reloads the current level unless it is the last one in the build. For
					// example, with levelCount 5, levels 0 to 3 reload and level 4 only logs.
					if ( Application.loadedLevel < Application.levelCount - 1 )
						Application.LoadLevel( Application.loadedLevel );
					else
						Debug.Log ("Game defeated!");
				}
				else
				{
				gDM.PauseGame( false );
				bBlockScreen = false;
					SetMainHUD( true, true, true );
					
					gGamePanelManager.Dismiss();
				}
			}
		}
	}
	
	
	/// <summary>
	/// When the parchment is closed, opens it with a single page. When it is open, builds a new
	/// array one longer that holds the old pages and then the new text, and reopens it, which shows
	/// page 0 again. For example, two pages plus one new gives three pages, starting at index 0.
	/// </summary>
	public virtual void AddLore( string loreText )
	{
		string[] temp = null;
		
		// Check if its active.
		if ( !gParchmentBG.gameObject.activeSelf )
		{
			// Not active, open it, and store the text.
			temp = new string[1];
			temp[0] = loreText;
			
			ToggleLorePopup( true, temp );
		}
		else
		{
			// Its active, rebuild the array with the additional lore and set it to the screen.
			temp = new string[gParchmentString.Length+1];
			
			int i=0;
			// The loop leaves i equal to the old length, which is the index of the new last slot.
			for ( ; i < gParchmentString.Length; i++ ) temp[i] = gParchmentString[i];
			
			temp[i] = loreText;
			
			ToggleLorePopup( true, temp );
		}
	}
	
	
	/// <summary>
	/// Shows the page at index and updates the arrows. An index outside the stored pages is
	/// ignored, and the left arrow shows unless on the first page, the right arrow unless on the
	/// last. For example, with three pages at index 2 only the left arrow shows; with one page
	/// neither does.
	/// </summary>
	public virtual void SetParchmentText( int index )
	{
		// Make sure we have a valid index.
		if ( index < 0 ||
		    index >= gParchmentString.Length ) return;
			
		gParchmentIndex = index;
		
		if ( gParchmentText ) gParchmentText.Text = gParchmentString[gParchmentIndex];
		if ( gParchmentLeft )
		{
			if ( gParchmentIndex > 0 )
				gParchmentLeft.gameObject.active = true;
			else
				gParchmentLeft.gameObject.active = false;
		}
		
		if ( gParchmentRight )
		{
			if ( gParchmentIndex < (gParchmentString.Length-1) )
				gParchmentRight.gameObject.active = true;
			else
				gParchmentRight.gameObject.active = false;
		}
	}
	
	
	/// <summary>
	/// Steps one page forward or back; a step past either end does nothing because SetParchmentText
	/// rejects out-of-range indexes.
	/// </summary>
	public virtual void LorePageNext( bool next )
	{
		int newIndex = gParchmentIndex;
		
		if ( next ) newIndex++; else newIndex--;
		SetParchmentText( newIndex );
		
	}
	
	
	/// <summary>
	/// Drinks the potion that ClickItem stored in potionToDrink. Only when PlayerInfo reports
	/// success does it toggle the character card and dismiss the panel; otherwise the panel stays
	/// open.
	/// </summary>
	public virtual void DrinkPurchasedPotion()
	{
		Debug.Log("DrinkPurchasedPotion()");
		
		PlayerInfo pi = gCardEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		
		// Drink the purchased potion.
		if ( pi.DrinkPurchasedPotion( potionToDrink ) )
		{
			ToggleCharacterCard();
			
			// Dismiss this panel.
			gPotionPanel.Dismiss();
		}
	}
	
	/// <summary>
	/// Same flow as DrinkPurchasedPotion, but it goes through DrinkRegularPotion for potions from
	/// the inventory list.
	/// </summary>
	public virtual void DrinkPotion()
	{
		Debug.Log( "DrinkPotion()" );
		
		PlayerInfo pi = gCardEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		
		// Drink it.
		if ( pi.DrinkRegularPotion( potionToDrink ) )
		{
			// Remove it from the card.
			ToggleCharacterCard();
			
			// Dismiss this panel.
			gPotionPanel.Dismiss();
		}
	}
	
	/// <summary>
	/// The gamepad hover is reset only when a gamepad manager exists.
	/// </summary>
	public virtual void DismissPotionPanel()
	{
		gPotionPanel.Dismiss();
		
		// Try to clear when out.
		if ( UIGamepadManager.Exists() ) UIGamepadManager.instance.ResetHover();
	}
	
	
	/// <summary>
	/// Handles a press on a list entry through the DungeonIcon it carries. For weapons and armor it
	/// equips a copy, and on success it disables the source entry and refreshes the inventory list
	/// and the equipped socket. For potions it stores potionToDrink, picks the bottle art and fills
	/// in the panel's effect, current-value and duration text.
	/// </summary>
	public virtual void ClickItem( UIListItem obj )
	{
		Debug.Log("ClickItem() - " + obj.gameObject.name );
		
		DungeonIcon diconInfo = obj.GetComponent(typeof(DungeonIcon)) as DungeonIcon;
		
		PlayerInfo pi = gCardEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		EntityInfo ei = gCardEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
		
		Debug.Log("ClickItem - " + diconInfo.gItem.itemType );
		
		// Check to see if its a regular piece of equipment.
		if ( diconInfo && pi )
		{
			// A copy made by CopyItem is passed to EquipItem instead of the item held by the icon,
			// and the cursor is off for the duration of the equip.
			if ( diconInfo.gItem.itemType == ItemTypes.Weapon || diconInfo.gItem.itemType == ItemTypes.Armor )
			{
				// Turn off the cursor so we don't break the popup.
				TurnOffCursor();
				
				// Equip it
				if ( pi.EquipItem( diconInfo.gItem.CopyItem(), true ) )
				{
					IUIListObject okToDisable = diconInfo.gItem.listItemContainer.GetComponent(typeof(IUIListObject)) as IUIListObject;
					okToDisable.controlIsEnabled = false;

					// Refresh the gui
					PopulateInventoryList();
					PopulateEquippedItem( diconInfo.gItem.itemType );
				}
				
				
				// Turn the cursor this back on.
				TurnOnCursor();
			}
			else if ( diconInfo.gItem.itemType == ItemTypes.Potion )
			{
				
				Debug.Log( "ClickItem - Potion" );
				
				// Turn the panel on.
				gPotionPanel.BringIn();
				
				// The Use button's drink methods read this field, so it must be set before the
				// panel can be used.
				potionToDrink = diconInfo.gItem;
				
				// Find the correct bottle art.
				UIListItem listItem = null;

				Transform cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
				SpriteText cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
				// The can't-drink label starts hidden, and the cases below show it only when
				// needed.
				cantDrinkButton.Hide( true );
				
				Transform warningButtonTransform = gPotionPanelTransform.Find("Warning_BG");
				PackedSprite warningButton = (warningButtonTransform) ? warningButtonTransform.GetComponent(typeof(PackedSprite)) as PackedSprite : null;
				Transform warningTextTransform = gPotionPanelTransform.Find("Warning_Label");
				SpriteText warningText = (warningTextTransform) ? warningTextTransform.GetComponent(typeof(SpriteText)) as SpriteText : null;
						
				// The warning labels are shown only when the list last built was the
				// purchased-potions list.
				if ( !bLookingAtPurchasedPotions )
				{ 
					if ( warningButton ) warningButton.Hide( true );
					if ( warningText ) warningText.Hide( true );
				}
				else
				{
					if ( warningButton ) warningButton.Hide( false );
					if ( warningText ) warningText.Hide( false );
				}
				
						
				// Each art object is switched on only when the icon container's name contains its
				// word. The checks are independent, so listItem ends up as the last match in the
				// order Blue, Green, Purple, Red, Tooth.
				Transform tempTransform = gPotionPanelTransform.Find("Potion Blue");
				
				if ( diconInfo.gItem.itemIconContainer.gameObject.name.Contains("Blue") )
				{
					tempTransform.gameObject.SetActiveRecursively( true );
					listItem = tempTransform.GetComponent(typeof(UIListItem)) as UIListItem;
				}
				else
					tempTransform.gameObject.SetActiveRecursively( false );
					
				tempTransform = gPotionPanelTransform.Find("Potion Green");
				if ( diconInfo.gItem.itemIconContainer.gameObject.name.Contains("Green") )
				{
					tempTransform.gameObject.SetActiveRecursively( true );
					listItem = tempTransform.GetComponent(typeof(UIListItem)) as UIListItem;
				}
				else
					tempTransform.gameObject.SetActiveRecursively( false );
				
				tempTransform = gPotionPanelTransform.Find("Potion Purple");
				if ( diconInfo.gItem.itemIconContainer.gameObject.name.Contains("Purple") )
				{
					tempTransform.gameObject.SetActiveRecursively( true );
					listItem = tempTransform.GetComponent(typeof(UIListItem)) as UIListItem;
				}
				else
					tempTransform.gameObject.SetActiveRecursively( false );
					
				tempTransform = gPotionPanelTransform.Find("Potion Red");
				if ( diconInfo.gItem.itemIconContainer.gameObject.name.Contains("Red") )
				{
					tempTransform.gameObject.SetActiveRecursively( true );
					listItem = tempTransform.GetComponent(typeof(UIListItem)) as UIListItem;
				}
				else
					tempTransform.gameObject.SetActiveRecursively( false );
					
				tempTransform = gPotionPanelTransform.Find("False Tooth");
				if ( diconInfo.gItem.itemIconContainer.gameObject.name.Contains("Tooth") )
				{
					tempTransform.gameObject.SetActiveRecursively( true );
					listItem = tempTransform.GetComponent(typeof(UIListItem)) as UIListItem;
				}
				else
					tempTransform.gameObject.SetActiveRecursively( false );
						
				// Show the correct icon, and give it the icon text info from the item.
				Debug.Log ("potion: " + diconInfo.gItem + ", " + diconInfo.gItem.itemName);
				listItem.Text = diconInfo.gItem.itemName;
				
				// Show current values, with status effects taken into account.
				string effectText = null;		// Values from the potion.
				// A flask type above -1 means an effect is active; the text is its value followed
				// by a localized label, for example 5 followed by the strength label, while UnStun
				// gets the label alone.
				PotionTypes currStatusEffect = ei.GetCurrentFlaskType();
				int currEffectValue = 0;		// Values from the status effect.
				string currentEffectValueText = null;
				currentEffectValueText = string.Empty;
				
				if ( (int)currStatusEffect > -1 )
				{
					currEffectValue = ei.GetCurrentFlaskEffect( (int)currStatusEffect );
					switch( currStatusEffect )
					{
						case PotionTypes.Strength:	currentEffectValueText = string.Empty + currEffectValue + " " + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 142 ); break;
						case PotionTypes.Defense:	currentEffectValueText = string.Empty + currEffectValue + " " + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 143 ); break;
						case PotionTypes.Speed:		currentEffectValueText = string.Empty + currEffectValue + " " + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 144 ); break;
						case PotionTypes.Fortify:	currentEffectValueText = string.Empty + currEffectValue + " " + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 145 ); break;
						case PotionTypes.UnStun:	currentEffectValueText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 146 ); break;
					}
				}
				
				// In-case we aren't using this, blank it out.
				gPotionPanel_CurrentLabel.Text = string.Empty;
				// The current label and text are blanked first so that text from a previously
				// viewed potion does not remain when a case leaves them unset.
				gPotionPanel_CurrentText.Text = string.Empty;
				
				// Determine what type of potion this is.
				switch ( diconInfo.gItem.potionType )
				{
					// Healing shows current over maximum health, for example 40/100, whenever they
					// differ; at full health it shows the can't-drink label instead.
					case PotionTypes.Healing:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 147 );
						gPotionPanel_DurationText.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 148 );
						
						// Check to see if we are over healed.
						if ( ei.getHealth() != ei.getHealthMax() )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 149 );
							gPotionPanel_CurrentText.Text = ei.getHealth() + "/" + ei.getHealthMax();
						}
						else
						{
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 150 );
							cantDrinkButton.Hide( false );
						}
						break;
						
					case PotionTypes.Cure:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 151 );
						// A Cure potion shows the can't-drink label whenever any flask effect is
						// active, and it always shows the count of negative statuses.
						if ( currentEffectValueText != string.Empty )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 152 );
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 153 );
							cantDrinkButton.Hide( false );
						}
						gPotionPanel_CurrentText.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 154 ) + ei.GetNegativeStatusCount();
						gPotionPanel_DurationText.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 155 );
						break;
						
					case PotionTypes.Strength:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 142 );
						// Strength, Defense, Speed and Fortify follow one pattern: an active flask
						// effect of any type shows the can't-drink label, and the duration reads
						// itemDuration followed by a localized suffix, for example 30 followed by
						// that suffix.
						if ( currentEffectValueText != string.Empty )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 156 );
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 157 );
							cantDrinkButton.Hide( false );
						}
						gPotionPanel_CurrentText.Text = currentEffectValueText;
						gPotionPanel_DurationText.Text = string.Empty + diconInfo.gItem.itemDuration + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 158 );
						break;
						
					case PotionTypes.Defense:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 143 );
						if ( currentEffectValueText != string.Empty )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 156 );
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 157 );
							cantDrinkButton.Hide( false );
						}
						gPotionPanel_CurrentText.Text = currentEffectValueText;
						gPotionPanel_DurationText.Text = string.Empty + diconInfo.gItem.itemDuration + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 158 );
						break;
						
					case PotionTypes.Speed:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 144 );
						if ( currentEffectValueText != string.Empty )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 156 );
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 157 );
							cantDrinkButton.Hide( false );
						}
						gPotionPanel_CurrentText.Text = currentEffectValueText;
						gPotionPanel_DurationText.Text = string.Empty + diconInfo.gItem.itemDuration + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 158 );
						break;
						
					case PotionTypes.Fortify:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 145 );
						if ( currentEffectValueText != string.Empty )
						{
							gPotionPanel_CurrentLabel.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 156 );
							cantDrinkThisTransform = gPotionPanelTransform.Find("CantDrinkLabel");
							cantDrinkButton = cantDrinkThisTransform.GetComponent(typeof(SpriteText)) as SpriteText;
							cantDrinkButton.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 157 );
							cantDrinkButton.Hide( false );
						}
						gPotionPanel_CurrentText.Text = currentEffectValueText;
						gPotionPanel_DurationText.Text = string.Empty + diconInfo.gItem.itemDuration + DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 158 );
						break;
						
					// UnStun sets no current value, and its effect line below is the bare label.
					// Every other type shows a plus sign, the value and the label, for example
					// itemValue 10 gives "+10 " followed by the label.
					case PotionTypes.UnStun:
						effectText = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 146 );
						gPotionPanel_DurationText.Text = DMLocalization.instance.GetLocalizationText( DMLocalization.TABLE_GUI, 148 );
						break;
					}
					
					// Display appropriate text.
					if ( diconInfo.gItem.potionType == PotionTypes.UnStun )
						gPotionPanel_EffectText.Text = effectText;
					else
						gPotionPanel_EffectText.Text = "+" + diconInfo.gItem.itemValue + " " + effectText;
			}
		}
	}
	
	
	
	/// <summary>
	/// Finds the pressed button by a linear search of the first gNumTabs slots, skips null slots
	/// and selects the first match; a button that is not found changes nothing.
	/// </summary>
	public virtual void ClickCardTab( UIButton obj )
	{
		// Find the correct button.
		for ( int i=0; i < gNumTabs; i++ )
		{
			if ( gTabButtons[i] && gTabButtons[i] == obj )
			{
				SetCardTab( i );
				break;
			}
		}
	}
}
