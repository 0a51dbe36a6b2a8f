/*
 * Per-frame input handling and the sliding character card panel for the dungeon screen. Update
 * runs every frame and splits on gDM.gPauseGame. While paused it only serves panel dismissal,
 * closing the card and the two rotating sphere wheels. Otherwise it ages combat messages, tracks
 * single-finger taps and routes to pause or general input. The card opens through
 * ToggleCharacterCard, then SetCharacterCard and SetCardTab, which share gCardEntity and
 * gCurrentTab (-1 means no tab) and rebuild the stats page, an item list or potions, plus the
 * equipped weapon and armor slots.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

// interface for combat messages/info text
public partial class DungeonGUI : MonoBehaviour
{
	/// <summary>
	/// iTween fade callback: obj is the boxed combat slot index passed as oncompleteparams, so the
	/// cast back to int must match that.
	/// </summary>
	public virtual void RemoveMessage( object obj )
	{
		int index = (int) obj;
		// Blanking and hiding the slot leaves it empty and hidden.
		gCombatElements[ index ].Text = string.Empty;
		gCombatElements[ index ].gameObject.active = false;
	}

	// Updates once per frame
	public virtual void Update()
	{
		// True on frames 1, 31, 61 and so on, so the stat refresh runs once every 30 frames rather
		// than every frame.
		if( Time.frameCount % 30 == 1 )
		{
			gDM.ForceDisplayStats();
		}

        //Console Hot key input to toggle controller framework
		if (gDM && UIGamepadManager.Exists() && UIGamepadManager.instance.CheckCursorNavigation())
		{
            // A gamepad cursor-navigation press flips console controls, showing or hiding the
            // cursor with it.
            if (gDM.bConsoleControls)
            {
                gDM.bConsoleControls = false;
                gDM.gCursor.gameObject.SetActiveRecursively(false);
            }
            else
            {
                gDM.bConsoleControls = true;
                gDM.gCursor.gameObject.SetActiveRecursively(true);
                // Turning console controls on also resets both the DungeonCamera on the scene
                // object named "Camera" and gDM's own camera.
                GameObject dCameraObject = GameObject.Find("Camera");
                DungeonCamera dCamera = (DungeonCamera)dCameraObject.GetComponent(typeof(DungeonCamera));
                dCamera.ResetCamera();
                gDM.ResetCamera();
            }
		}

        //noticed the clipping rect could be wrong in a rare circumstance, so force it to be right here
		if( bArrowIsAnimating )
		{
		    // Every animating frame, the clipping rects are rebuilt from gPlayerSelectBg's current
		    // x position. The arrow starts at the background's centre and the five text labels
		    // start at its right edge. All share y -512, width 580 and height 400.
		    gAttackArrow.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width / 2), 
	                                                       -512, 580, 400 ) );
		    gAttackChance.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		    gAttackChanceDS.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		    gAttackDamage.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		    gAttackDamageDS.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		    gStatusChance.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		    gStatusChanceDS.ClippingRect = new Rect3D( new Rect( gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width), 
	                                                       -512, 580, 400 ) );
		}

		// While paused, none of the unpaused work below runs, including message timers, touch
		// tracking and HandleInput.
		if( gDM.gPauseGame )
		{
            // With console controls, Fire1 dismisses whichever notification panel
            // DismissActivePanel finds open first.
            if (gDM.bConsoleControls && HandleInputCheck("Fire1", false))
            {
                DismissActivePanel();
            }

			// Inventory only reaches the card toggle while the card menu object is active.
			if( HandleInputCheck( "Inventory", false ) && gCharacterMenu && gCharacterMenu.gameObject.activeSelf )
			{
				ToggleCharacterCard();
			}
			
			// The ability wheel is checked first, so when both wheels are active only it gets
			// input. bWheelRotating blocks input until a rotation finishes.
			if( SphereAbilityGUIActive() && !bWheelRotating )
			{
				if( gSphereAbilityDelegate )
				{
					if( Input.GetButtonDown( "Right" ) || Input.GetButtonDown( "Left" ) )
					{
						// The argument is true for Left and false for Right; if both are pressed
						// in the same frame, Left wins.
						gSphereAbilityDelegate.SendMessage( "RotateSphere", (Input.GetButtonDown( "Left" ) ? true : false) );
					}
					else if( HandleInputCheck( "Fire1", false ) && !Input.GetMouseButton( 0 ) )
					{
						// Fire1 closes the wheel only while mouse button 0 is not held.
						CloseAbilityWheel( -1 );
					}
				}
			}
			else if( SpherePlayerGUIActive() && !bWheelRotating )
			{
				if( gSpherePlayerDelegate )
				{
					if( Input.GetButtonDown( "Right" ) || Input.GetButtonDown( "Left" ) )
					{
						gSpherePlayerDelegate.SendMessage( "RotateSphere", (Input.GetButtonDown( "Left" ) ? true : false) );
					}
					else if( HandleInputCheck( "Fire1", false ) && !Input.GetMouseButton( 0 ) )
					{
						ClosePlayerWheel();
					}
				}
			}
		}
		else
		{
			// CombatInfo
			for( int x = 0; x < gNumCombatStrings; x++ )
			{
				// Timers count down while positive and overshoot below zero on their last frame.
				// That negative value is clamped to 0 and starts the fade. Because a timer at
				// exactly 0 matches neither branch, the fade starts once. Example: 0.01 left and
				// deltaTime 0.016 gives -0.006, so the next frame clamps it and fades.
				if( gCombatStringTime[x] > 0 )
				{
					gCombatStringTime[x] -= Time.deltaTime;
				}
				else
				if( gCombatStringTime[x] < 0 )
				{
					gCombatStringTime[x] = 0;
					
					// The timer is 0 at this point, so the fade runs whenever this slot's fade
					// time is zero or more.
					if(  gCombatStringTime[x] <= gCombatFadeTime[x] )
					{
						// Fades the slot's alpha to 0 over one second, then calls RemoveMessage
						// with x.
						iTween.FadeTo( gCombatElements[ x ].gameObject, iTween.Hash( "alpha", 0, "time", 1f, "oncompletetarget", this.gameObject, "oncompleteparams", x, "oncomplete", "RemoveMessage" ) );
					}
				}
			}

            // Tap detection only runs without PC controls.
            if (!PlayerPrefsScript.PCControls)
            {
                Touch[] touches = Input.touches;
                if (touches.Length == 1)
                {
                    // With one finger down, iTrackMoveTime grows every frame, and again during
                    // Moved frames. Past 0.5 s, bCanSelect is cleared, so a tap must end within
                    // about half a second of Began. Example: a finger held 0.6 s has bCanSelect
                    // false at Ended and no selection is stored.
                    iTrackHoldTime += Time.deltaTime;
                    //If the player swipes the screen, reset for selection
                    iTrackMoveTime += Time.deltaTime;
                    if (iTrackMoveTime > 0.5f)
                    {
                        bCanSelect = false;
                    }

                    //Start tracking for potential select
                    if (touches[0].phase == TouchPhase.Began)
                    {
                        // Began restarts both timers and marks the touch as a possible selection.
                        gPossibleSelect = touches[0];
                        bCanSelect = true;
                        iTrackHoldTime = 0;
                        iTrackMoveTime = 0;
                    }
                    //Reset for a new select if they move too much
                    else if (touches[0].phase == TouchPhase.Moved)
                    {
                        if (iTrackMoveTime > 0.5f)
                        {
                            bCanSelect = false;
                        }
                        iTrackHoldTime = 0;
                        iTrackMoveTime += Time.deltaTime;
                    }
                    //Don't track Stationary phase because that halts the move count.
                    //Once tracked and deliberately ended, begins this condition and allow selection
                    else if (bCanSelect && (touches[0].phase == TouchPhase.Ended))
                    {
                        // Only a release while bCanSelect is still true stores the ending touch as
                        // the selection.
                        gPossibleSelect = touches[0];
                        bTrackHoldTime = false;
                    }

                }
                else if (touches.Length > 1)
                {
                    // A second finger cancels the pending selection.
                    bCanSelect = false;
                }
            }

			if( HandleInputCheck( "Pause", false ) )
			{
				// On the frame Pause is pressed, HandleInput is skipped.
				gDM.PauseGame( true );
				StartCoroutine(this.PauseGame());
			}
			else
			{
				HandleInput();
			}
		}
	}


	// Interface for main Mobile input; used by PC controls as well
	public virtual void DismissActivePanel()
	{
		//Dismiss notificationpanel
		if (gYourTurnPanel.gameObject.activeSelf) 
		{
			// Only one panel is handled per call, checked in this order: your-turn, then level
			// complete (which loads the next level), then notification.
			CloseYourTurn();
		} 
		else if(gLevelCompletePanel.gameObject.activeSelf)
		{
			//Dismiss Level Completed and go to next level
			gDM.LoadNextLevel();
		} 
		else if (gNotificationTransform.gameObject.activeSelf)
		{
            CloseNotification();
		}
	}

	/// <summary>
	/// True only when the transform is assigned and its own object is active. activeSelf ignores
	/// whether parents are active.
	/// </summary>
	public virtual bool SphereAbilityGUIActive()
	{
		if( gSphereAbilityGUITransform && gSphereAbilityGUITransform.gameObject.activeSelf )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same test as SphereAbilityGUIActive, for the player wheel transform.
	/// </summary>
	public virtual bool SpherePlayerGUIActive()
	{
		if( gSpherePlayerGUITransform && gSpherePlayerGUITransform.gameObject.activeSelf )
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// gMainHUDVisible picks the direction: visible HUD opens the card, hidden HUD closes it. The
	/// open path only proceeds for the entity gDM currently has selected, and only if it has an
	/// EntityInfo that is not an enemy.
	/// </summary>
	public virtual void ToggleCharacterCard()
	{
		if( gMainHUD && gCharacterMenu )
		{
			Transform selectedTransform = gDM.GetEntity();
			
			EntityInfo eInfo = (EntityInfo)selectedTransform.GetComponent( typeof( EntityInfo ) );
			
			if( gMainHUDVisible )
			{
				if( eInfo && !eInfo.IsEnemy )
				{
					PlayerPrefsScript.ShowAdMobBanner();
					
					gDM.PauseGame( true );
					
					bBlockScreen = true;
					
					SetMainHUD( false, false, false );
					
					// The menu is placed off-screen at x 1200 before it is activated, so it slides
					// in to x 0 over 0.5 s rather than popping up.
					gCharacterMenu.position = new Vector3( 1200, 0, 450 );

					gCharacterMenu.gameObject.SetActiveRecursively( true );
                    // The hover reset starts here and again through TurnOnCursor once the slide-in
                    // finishes.
                    if (UIGamepadManager.Exists()) StartCoroutine(UIGamepadManager.instance.ResetHover(true));
					
					iTween.MoveTo( gCharacterMenu.gameObject, iTween.Hash( "position", new Vector3( 0, 0, 450 ), 
																			"time", 0.5f, "easeType", iTween.EaseType.easeOutQuad, 
																			"onCompleteTarget", this.gameObject, "oncomplete", "TurnOnCursor" ) );
					
					// The previously highlighted tab button goes back to white, because the card
					// always reopens on tab 0.
					if( gCurrentTab >= 0 )
					{
						gTabButtons[ gCurrentTab ].SetColor( Color.white );
					}
					
					// gCurrentTab is set to 0 first, and SetCharacterCard then forces that tab to
					// rebuild for the selected entity.
					gCurrentTab = 0;
					
					SetCharacterCard( eInfo );
				}
			}
			else
			{
				// Closing reverses the open steps: cursor hover cleared, game unpaused, screen
				// unblocked and HUD restored.
				TurnOffCursor();
				gDM.PauseGame( false );
				
				bBlockScreen = false;
				
				SetMainHUD( true, true, true );
				
				// Scale is reset to 1 before the slide-out back to x 1200.
				gCharacterMenu.localScale = new Vector3( 1f, 1f, 1f );
				
				iTween.MoveTo( gCharacterMenu.gameObject, iTween.Hash( "position", new Vector3( 1200, 0, 450 ), 
																			"time", 0.5f, "easeType", iTween.EaseType.easeOutQuad, 
																			"onCompleteTarget", this.gameObject, "onComplete", "DisableCharacterCard" ) );				
			}
		}
	}

    /// <summary>
    /// iTween completion target for the slide-in.
    /// </summary>
    public virtual void TurnOnCursor()
    {
        if (UIGamepadManager.Exists()) StartCoroutine(UIGamepadManager.instance.ResetHover(true));
    }

    public virtual void TurnOffCursor()
    {
        if (UIGamepadManager.Exists()) UIGamepadManager.instance.ClearHover();
    }
	
	/// <summary>
	/// iTween completion target for the slide-out, so the menu stays visible until it has left the
	/// screen.
	/// </summary>
	public virtual void DisableCharacterCard()
	{
		gCharacterMenu.gameObject.SetActiveRecursively( false );
	}
	
	public virtual void SetCharacterCard( EntityInfo currentInfo )
	{
		gCardEntity = currentInfo;
		
		// Four full portraits exist, and only the one matching portraitIndex is shown. An index
		// outside 0 to 3 shows none.
		for( int i = 0; i < 4; ++i )
		{
			gFullPortraits[ i ].gameObject.active = ( i == gCardEntity.stats.portraitIndex );
		}
		
		gCardName.Text = gCardEntity.stats.entityName;
		
		int newTab = gCurrentTab;
		
		// SetCardTab returns early for the tab already current. Setting -1 first forces a full
		// rebuild for the new entity, and it also skips recolouring a tab button.
		gCurrentTab = -1;
		
		SetCardTab( newTab );
	}
	
	public virtual void CycleCard( bool next )
	{
		Transform[] players = gDM.GetPlayerList();
	
		int count = players.Length;
		
		// If the card entity is not in the player list, index_c stays 0 and cycling starts from
		// the first player.
		int index_c = 0;
		int index_n;
		
		for( index_n = 0; index_n < players.Length; ++index_n )
		{
			if( players[index_n] == gCardEntity.transform )
			{
				index_c = index_n;
				break;
			}
		}
		
		if( next )
		{
			// Wraps around the list. Example with count 3: next from index 2 gives 0, and previous
			// from 0 gives (0 + 3 - 1) % 3 = 2.
			index_c = ( index_c + 1 ) % count;		
		}
		else
		{
			index_c = ( index_c + count - 1 ) % count;		
		}
		
		EntityInfo eInfo = (EntityInfo)players[ index_c ].GetComponent( typeof(EntityInfo) );
		SetCharacterCard( eInfo );
	}

	public virtual void SetCardTab( int newTab )
	{
		// same tab
		if( newTab == gCurrentTab )
			return;
		
		// Switching to a new active tab
		if( gCurrentTab >= 0 )
		{
			gTabButtons[ gCurrentTab ].SetColor( Color.white );
		}
		
		gCurrentTab = newTab;
		
		// A negative newTab only clears the current tab. No page is shown or populated.
		if( gCurrentTab >= 0 )
		{
			for( int i = 0; i < gNumTabs; ++i )
			{
				if( i != gCurrentTab )
				{
					gTabs[i].gameObject.SetActiveRecursively( false );
				}
				else
				{
					gTabs[i].gameObject.SetActiveRecursively( true );
				}
			}
			
			// Tab 0 is the stats page and tab 3 the potions page. Any other non-negative tab (1, 2
			// or 4) builds an item list.
			if( gCurrentTab == 0 )
			{
				PopulateCardStats();
			}
			else if( gCurrentTab != 3 )
			{
				PopulateInventoryList();
			}
			else
			{
				PopulatePotions( false );
			}
			
			// Both equipped slots are refreshed on every tab change, whichever page is shown.
			PopulateEquippedItem( ItemTypes.Weapon );
			PopulateEquippedItem( ItemTypes.Armor );
            if(UIGamepadManager.Exists()) SetTabCompassLinks(gCurrentTab);
		}
	}

    public virtual void SetTabCompassLinks(int tab)
    {
        //Get Components
        UIGamepadCompass exitButton = (UIGamepadCompass)gCharacterMenu.Find("Background/" + "CloseButton").GetComponent(typeof(UIGamepadCompass));
        UIGamepadCompass[] tabButton = new UIGamepadCompass[gTabButtons.Length];
        for (int i = 0; i < tabButton.Length; i++) tabButton[i] = (UIGamepadCompass)gTabButtons[i].GetComponent(typeof(UIGamepadCompass));

        //Set up temp elements
        GameObject downItem = null;
        GameObject upItem = null;
        GameObject leftOut = null;

        //Input and Move scroll bar links based on tab input
        switch (tab)
        {
            // Links by tab. Tab 0: tab buttons point down to the close button, and it points up to
            // the first tab button. Tabs 1, 2 and 4: both directions go to that tab's scroll list.
            // Tab 3: the close button points up to the list, and the tab buttons point down to the
            // scene object named TabButton_Found. Any other tab changes no links.
            case 0: //Main page
                downItem = exitButton.gameObject;
                upItem = tabButton[0].gameObject;
                break;
            case 1:  //Weapon page
            case 2:  //Armor page
            case 4:  //Key items page
                upItem = gCardScroll[tab].gameObject;
                downItem = gCardScroll[tab].gameObject;
            break;
            case 3:  //Potion Page
                leftOut = GameObject.Find("TabButton_Found");
                upItem = gCardScroll[tab].gameObject;
                downItem = leftOut;
                break;
        }

        //If exit or check are active, modify them correctly
        if (downItem)
        {
            // Every tab button shares the same down target.
            for (int i = 0; i < tabButton.Length; i++)tabButton[i].nextDown = downItem;
        }
        
        if (upItem)
        { 
            exitButton.nextUp = upItem;
        }

    }
	
	public virtual void PopulateCardStats()
	{
		// Without a card entity, or without a PlayerInfo on it, no label is touched.
		if( !gCardEntity ) return;
		
		PlayerInfo pInfo = (PlayerInfo)gCardEntity.GetComponent( typeof( PlayerInfo ) );
		
		if( pInfo )
		{			
			string newString = "" + pInfo.gCurrentLevel;
			
			// Each label is written only when its text would change.
			if(gCardLevelLabel && gCardLevelLabel.Text != newString )
			{
				gCardLevelLabel.Text = newString;
			}
			
			// The next level's XP comes from LevelTable[gCurrentLevel], so the index must be below
			// the table length. Example: with 10 entries, level 9 shows XP over
			// LevelTable[9].xpRequired, and level 10 shows the localized max-level text.
			if( (pInfo.gCurrentLevel + 1) <= pInfo.LevelTable.Length )
			{
				newString = "" + pInfo.gCurrentXP + "/" + pInfo.LevelTable[ pInfo.gCurrentLevel ].xpRequired;
			}
			else
			{
				newString = "" + pInfo.gCurrentXP + "/" + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, (int)DMLocalization.KEY.UI_CHARACTER_MAXLEVEL);
			}
			
			if(gCardXPLabel && gCardXPLabel.Text != newString )
			{
				gCardXPLabel.Text = newString;
			}
			
			newString = "" + gCardEntity.getHealth() + "/" + gCardEntity.getHealthMax();
			
			if( gCardHPLabel && gCardHPLabel.Text != newString )
			{
				gCardHPLabel.Text = newString;
			}
			
			newString = "" + gCardEntity.getMovement() + "/" + gCardEntity.getMovementMax();
			
			if( gCardMoveLabel && gCardMoveLabel.Text != newString )
			{
				gCardMoveLabel.Text = newString;
			}
			
			// set strength value
			DungeonItem itemWeapon = pInfo.GetEquippedWeapon();
			DungeonItem itemArmor  = pInfo.GetEquippedWeapon();
			DungeonItem itemSpecial = pInfo.GetEquippedArmor();
			
			int strengthBonus = (itemWeapon == null) ? 0 : itemWeapon.itemValue;
			// Strength bonus is the weapon's itemValue plus flask and buff strength effects.
			// Example: strength 5, weapon 3, effects 2 gives "10 (5+5)".
			int strengthModifier = gCardEntity.GetCurrentFlaskEffect( (int)PotionTypes.Strength ) + gCardEntity.GetCurrentBuffEffect( (int)PotionTypes.Strength );
			
			// item boosts.
			gCardStrengthNameLabel.Text = (!gCardEntity.stats.magicUser) ? gStrengthFormat : gMagicFormat;
			
			newString = "" + ( gCardEntity.stats.strength + strengthBonus + strengthModifier ) + " (" + gCardEntity.stats.strength + "+" + (strengthBonus + strengthModifier) + ")";
			
			if( gCardStrengthLabel && gCardStrengthLabel.Text != newString )
			{
				gCardStrengthLabel.Text = newString;
			}				
						
			itemArmor = pInfo.GetEquippedArmor();
			int defenseBonus = (itemArmor == null) ? 0 : itemArmor.itemValue;
			// Fire status lowers displayed defense through the modifier.
			int defenseModifier = gCardEntity.GetCurrentFlaskEffect( (int)PotionTypes.Defense ) 
								+ gCardEntity.GetCurrentBuffEffect( (int)PotionTypes.Defense ) - gCardEntity.GetEffectOfType( statusEffects.FIRE );
			
			int defenseValue =  gCardEntity.stats.defense;
			// A weapon with EQUIP_DEFENSEBOOST moves its minDamage from the base value into the
			// bracketed bonus, leaving the total unchanged. Example: defense 6, armor 2, boost 3
			// and no other effects gives "8 (3+5)".
			if( itemWeapon != null && itemWeapon.statusEffect.statusType == statusEffects.EQUIP_DEFENSEBOOST )
			{
				defenseModifier += itemWeapon.statusEffect.minDamage;
				defenseValue -= itemWeapon.statusEffect.minDamage;
			}
			
			newString = "" + ( defenseValue + defenseBonus + defenseModifier ) + " (" + defenseValue + "+" + (defenseBonus + defenseModifier) + ")";
			
			if( gCardDefenseLabel && gCardDefenseLabel.Text != newString )
			{
				gCardDefenseLabel.Text = newString;
			}	
		}
	}
	
	/// <summary>
	/// Orders items ascending by required level, then by itemValue when levels tie. Array.Sort does
	/// not keep the original order of full ties.
	/// </summary>
	public virtual int CompareWeaponsArmor( DungeonItem x, DungeonItem y )
	{
		int returnValue = x.itemLevelRequired.CompareTo( y.itemLevelRequired );
		if( returnValue == 0 )
			returnValue = x.itemValue.CompareTo( y.itemValue );
		
		return returnValue;
	}
	
	public virtual void PopulateInventoryList()
	{
		Debug.Log( "PopulateInventoryList()" );
		PlayerInfo pInfo = (PlayerInfo)gCardEntity.GetComponent( typeof( PlayerInfo ) );
		
		if( !gCardScroll[ gCurrentTab ] )
			return;
		
		// sort item list by level requirement and item bonus
		DungeonItem[] buildInventory = (DungeonItem[])gInventory.gInventoryList.ToBuiltin( typeof(DungeonItem) );
		System.Array.Sort<DungeonItem>( buildInventory, CompareWeaponsArmor );
			
		// clear out old info
		gCardScroll[ gCurrentTab ].ClearList( true );
		
		ItemTypes type;
		bool checkUser;
			
		switch( gCurrentTab )
		{
			case 1:
				type = ItemTypes.Weapon;
				// checkUser limits weapon and armor rows to items for this character or for all
				// characters; potions and keys are shown for everyone.
				checkUser = true;
				break;
			case 2:
				type = ItemTypes.Armor;
				checkUser = true;
				break;
			case 3:
				type = ItemTypes.Potion;
				checkUser = false;
				break;
			case 4:
				type = ItemTypes.Key;
				checkUser = false;
				break;
			// Tab 0 and any unknown tab return here, which also skips the gamepad hover reset at
			// the end.
			default: return; // exit early
		}
		
		UIListItemContainer cont = null;
		DungeonItem equippedItem = null;
		Color itemColor = new Color( 0.6431373f, 0.09019608f, 0.0f, 1);
				
		if( type == ItemTypes.Key )
		{
			// add gold item
			if( gInventory.gGoldAmount > 0 )
			{
				// On the key tab, the gold row comes first, with a count of 1, but only when gold
				// is above zero.
				cont = (UIListItemContainer)gCardScroll[ gCurrentTab ].CreateItem( gInventory.goldListItemContainer.gameObject, gInventory.gGoldAmount + gGoldString );			
				SetItemCount( cont.transform, 1 );
			}
		}
		else if( type == ItemTypes.Weapon || type == ItemTypes.Armor )
		{
			if( type == ItemTypes.Weapon )
				equippedItem = pInfo.GetEquippedWeapon();
			else
				equippedItem = pInfo.GetEquippedArmor();
			
			
			if( equippedItem != null )
			{
				// The equipped item comes first as a disabled row, with colour values prefixed to
				// its text.
				cont = (UIListItemContainer)gCardScroll[ gCurrentTab ].CreateItem( equippedItem.listItemContainer.gameObject, "" + itemColor + equippedItem.itemName );
				cont.controlIsEnabled = false;
				cont.Text = Color.black + cont.Text;
				
				UIListItem itemToAddObject = null;
				
				// The loop keeps the last UIListItem found, including inactive ones, and later
				// steps configure that child.
				foreach( UIListItem child in cont.GetComponentsInChildren( typeof(UIListItem), true ) )
				{
					itemToAddObject = child;
				}
				
				Transform requiredSpriteText = itemToAddObject.transform.Find( "levelRequired_bg" );
				Transform requiredLevelText  = itemToAddObject.transform.Find( "levelRequired_text" );
					
				if( requiredSpriteText && requiredLevelText )
				{
					SpriteText reqText = (SpriteText)requiredLevelText.GetComponent( typeof(SpriteText) );
					
					// The equipped row shows the localized equipped text in the level-requirement
					// slot instead of a level.
					reqText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, (int)DMLocalization.KEY.UI_CHARACTER_EQUIPPED);
				}					
				
				SetItemCount( itemToAddObject.transform, 1 );
				
				if( type == ItemTypes.Weapon )
				{
					SetWeaponBonus( itemToAddObject.transform, equippedItem.itemValue, equippedItem.statusEffect );
				}
				else
				{
					SetArmorBonus( itemToAddObject.transform, equippedItem.itemValue, equippedItem.statusEffect );
				}
			}
		}
		
		for( int i = 0; i < buildInventory.Length; ++i )
		{
			cont = null;
			
			if( buildInventory[i].itemType == type )
			{
				// Usable when itemUser equals portraitIndex + 1 or All. Example: portraitIndex 2
				// must match ItemUsers value 3.
				if( !checkUser || buildInventory[i].itemUser == (ItemUsers)(gCardEntity.stats.portraitIndex + 1) || buildInventory[i].itemUser == ItemUsers.All )
				{
					Debug.Log( "inventory[i]: " + buildInventory[i].itemName );
					// The row is built from the inventory's own item template looked up by ID, but
					// is labelled with the sorted copy's name.
					DungeonItem di = gInventory.GetItemByID( buildInventory[i].itemID );
					cont = (UIListItemContainer)gCardScroll[ gCurrentTab ].CreateItem( di.listItemContainer.gameObject, buildInventory[i].itemName );
				}
			}
			
			if( cont )
			{
				Debug.Log( "Adding Inventory Item: " + cont.Text );
				Component[] childItems = cont.GetComponentsInChildren( typeof(UIListItem), true );

				UIListItem itemToAddObject = null;
				
				foreach( UIListItem child in childItems )
				{
					Debug.Log( "Adding ListItem: " + child.gameObject.name );
					itemToAddObject = child;
				}
				
				// Count is set on the container here, whereas the equipped row sets it on the
				// inner list item.
				SetItemCount( cont.transform, buildInventory[ i ].itemCount );
			
				if( type == ItemTypes.Armor || type == ItemTypes.Weapon )
				{
					if( type == ItemTypes.Weapon )
					{
						SetWeaponBonus( itemToAddObject.transform, buildInventory[ i ].itemValue, buildInventory[i].statusEffect );
					}
					else
					{
						SetArmorBonus( itemToAddObject.transform, buildInventory[ i ].itemValue, buildInventory[i].statusEffect );
					}
				}
				
				
				Transform requiredSpriteText = itemToAddObject.transform.Find( "levelRequired_bg" );
				Transform requiredLevelText  = itemToAddObject.transform.Find( "levelRequired_text" );

				if( requiredSpriteText && requiredLevelText )
				{
					SpriteText reqText = (SpriteText)requiredLevelText.GetComponent( typeof(SpriteText) );
					// Too-high requirement: red text, level badge shown as "Lv. N" and no click
					// handler. Example: required 5 at level 3. Otherwise the badge is destroyed at
					// once and ClickItem is attached. Rows lacking either badge child never get
					// ClickItem.
					if( buildInventory[i].itemLevelRequired > pInfo.gCurrentLevel )
					{
						cont.Text = Color.red + cont.Text;
						requiredSpriteText.gameObject.active = true;
						reqText.Text = "Lv. " + buildInventory[i].itemLevelRequired;
					}
					else
					{
						cont.RemoveChild( requiredSpriteText.gameObject );
						DestroyImmediate( requiredSpriteText.gameObject );
						reqText.Text = " ";
						itemToAddObject.AddValueChangedDelegate( ClickItem );
					}				
				}
				
				DungeonIcon dIcon = (DungeonIcon)itemToAddObject.GetComponent( typeof(DungeonIcon) );
				
				// Links the icon to the sorted-copy item for this row.
				if( dIcon )
					dIcon.gItem = buildInventory[i];
				
				Transform equippedItemSprite = itemToAddObject.transform.Find("EquippedIcon");

				if( equippedItemSprite )
				{
					// Only the equipped row keeps its equipped marker; inventory rows lose theirs.
					cont.RemoveChild( equippedItemSprite.gameObject );
					DestroyImmediate( equippedItemSprite.gameObject );
				}
				
				if( type == ItemTypes.Potion )
				{
					Transform useButtonObj = gPotionPanelTransform.Find( "Use Button" );
					UIButton useButton = (UIButton)useButtonObj.GetComponent( typeof(UIButton) );
					
					// Each potion row sets the same Use button handler again, and the flag marks
					// the list as owned potions rather than purchased ones.
					useButton.SetValueChangedDelegate( DrinkPotion );
					bLookingAtPurchasedPotions = false;
				}
			}			
		}

        //Set new hover if it wasn't before
        if (UIGamepadManager.Exists()) StartCoroutine(UIGamepadManager.instance.ResetScrollHover(gCardScroll[gCurrentTab])); 

	}
}
