/*
 * Fills in the labels of inventory item slots (stack counts and bonus lines for potions, weapons
 * and armor) and routes per-frame player input to game actions. Each label setter finds a named
 * child of the slot transform and writes to its SpriteText, skipping quietly when the child or
 * component is absent. HandleInput works through an else-if chain, so at most one action fires per
 * call, and most branches first ask CheckValidInput. That check lets a running event sequence veto
 * or consume the key. Every bonus setter blanks price_text, so a slot shows either a price or a
 * bonus, not both.
 */
using UnityEngine;

public partial class DungeonGUI : MonoBehaviour
{
	/// <summary>
	/// Writes count as plain digits into the slot's "count_text" child, so a count of 3 shows "3".
	/// A slot without that child or without a SpriteText on it is left unchanged.
	/// </summary>
	public virtual void SetPotionItemCount(Transform @object, int count)
	{
		Transform count_text = @object.Find("count_text");
		if (count_text)
		{
			SpriteText spriteText = count_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (spriteText)
			{
				spriteText.Text = count.ToString();
			}
		}
	}

	/// <summary>
	/// Has the same body as SetPotionItemCount and so gives the same result for non-potion slots.
	/// </summary>
	public virtual void SetItemCount(Transform @object, int count)
	{
		Transform count_text = @object.Find("count_text");
		if (count_text)
		{
			SpriteText spriteText = count_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (spriteText)
			{
				spriteText.Text = count.ToString();
			}
		}
	}
	
	/// <summary>
	/// Clears the price label, then writes one bonus line chosen by item.potionType. Stat potions
	/// read "+value name / duration" followed by a duration suffix. Healing uses "+", Cure uses
	/// "-", and neither has a duration. Status-clearing potions show only a localized label. A
	/// potion type not listed here leaves the bonus text as it was.
	/// </summary>
	public virtual void SetPotionBonus(Transform @object, DungeonItem item)
	{
		Transform price_text = @object.Find("price_text");
		Transform bonus_text = @object.Find("bonus_text");
		
		if (price_text)
		{
			SpriteText price_spriteText = price_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (price_spriteText)
			{
				price_spriteText.Text = "";
			}
		}
		
		if (bonus_text)
		{
			SpriteText spriteText = bonus_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (spriteText)
			{
				// Anchoring at the middle right and then pinning local x at 400 keeps the right
				// edge of the string in a fixed column, so longer bonus lines grow to the left.
				spriteText.SetAnchor(SpriteText.Anchor_Pos.Middle_Right);
				Vector3 position = spriteText.transform.localPosition;
				position.x = 400;
				spriteText.transform.localPosition = position;
				switch (item.potionType)
				{
					case PotionTypes.Healing:
						spriteText.Text = "+" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 159);
						break;
					case PotionTypes.Cure:
						spriteText.Text = "-" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 160);
						break;
					case PotionTypes.Strength:
						// For example, itemValue 5 and itemDuration 3 give "+5 <stat name> /
						// 3<suffix>". There is no space between the duration and the suffix.
						spriteText.Text = "+" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 161) + " / " + item.itemDuration + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 158);
						break;
					case PotionTypes.Defense:
						spriteText.Text = "+" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 162) + " / " + item.itemDuration + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 158);
						break;
					case PotionTypes.Speed:
						spriteText.Text = "+" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 163) + " / " + item.itemDuration + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 158);
						break;
					case PotionTypes.Fortify:
						spriteText.Text = "+" + item.itemValue + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 164) + " / " + item.itemDuration + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 158);
						break;
					case PotionTypes.UnStun:
						spriteText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 146);
						break;
					case PotionTypes.Thaw:
						spriteText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 165);
						break;
					case PotionTypes.Douse:
						spriteText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 166);
						break;
					case PotionTypes.Antidote:
						spriteText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 167);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the line with "+itemBonus" and then appends one clause for the weapon's status
	/// effect. Each clause but the equip ones begins with the proc chance. Status types not listed
	/// leave just the base bonus.
	/// </summary>
	public virtual void SetWeaponBonus(Transform @object, int itemBonus, StatusEffect statusEffect)
	{
		Transform price_text = @object.Find("price_text");
		Transform bonus_text = @object.Find("bonus_text");
		
		if (price_text)
		{
			SpriteText price_spriteText = price_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (price_spriteText)
			{
				price_spriteText.Text = "";
			}
		}
		
		if (bonus_text)
		{
			SpriteText spriteText = bonus_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (spriteText)
			{
				spriteText.SetAnchor(SpriteText.Anchor_Pos.Middle_Right);
				Vector3 position = spriteText.transform.localPosition;
				position.x = 400;
				spriteText.transform.localPosition = position;
				spriteText.Text = "+" + itemBonus.ToString();
				
				switch(statusEffect.statusType)
				{
					case statusEffects.FIRE:
						// For example, itemBonus 4, hitChance 20 and minDamage 3 give "+4, 20%
						// <label> +3". Here minDamage is shown as the extra damage.
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 168) + " +" + statusEffect.minDamage;
						break;
					case statusEffects.ICE:
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 169) + " +" + statusEffect.minDamage;
						break;
					case statusEffects.POISON:
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 170) + " +" + statusEffect.minDamage;
						break;
					case statusEffects.STUN:
						// Stun shows turnDuration rather than damage, followed by a localized
						// suffix.
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 171) + ", " + statusEffect.turnDuration + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 172);
						break;
					case statusEffects.GOLDSTEAL:
						// Gold steal is the one case that shows a range, built as
						// minDamage-maxDamage.
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 173) + ", " + statusEffect.minDamage + "-" + statusEffect.maxDamage;
						break;
					case statusEffects.LIFESTEAL:
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 174);
						break;
					case statusEffects.RESTOREATTACK:
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 175);
						break;
					case statusEffects.KNOCKBACK:
						// Knockback shows turnDuration after a "+".
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 176) + ", +" + statusEffect.turnDuration;
						break;
					case statusEffects.DOUBLEATTACK:
						spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 177);
						break;
					case statusEffects.MOVEBOOST:
						// For the boost effects, minDamage holds the size of the boost and is
						// placed before the label.
						spriteText.Text += ", " + statusEffect.hitChance + "% +" + statusEffect.minDamage + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 178);
						break;
					case statusEffects.ATTACKBOOST:
						spriteText.Text += ", " + statusEffect.hitChance + "% +" + statusEffect.minDamage + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 179);
						break;
					// Equip effects omit hitChance, so they read as flat bonuses, for example "+4,
					// +10 <label>".
					case statusEffects.EQUIP_FORTIFYHEALTH:
						spriteText.Text += ", +" + statusEffect.minDamage + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180);
						break;
					case statusEffects.EQUIP_MOVEBOOST:
						spriteText.Text += ", +" + statusEffect.minDamage + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 163);
						break;
					case statusEffects.EQUIP_DEFENSEBOOST:
						spriteText.Text += ", +" + statusEffect.minDamage + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 162);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Works like SetWeaponBonus, but each armor effect is shown as the chance followed by two
	/// labels: one label common to every case and one label for the effect. Knockback and status
	/// immunity use different labels from the weapon versions.
	/// </summary>
	public virtual void SetArmorBonus(Transform @object, int itemBonus, StatusEffect statusEffect)
	{
		Transform price_text = @object.Find("price_text");
		Transform bonus_text = @object.Find("bonus_text");
		
		if (price_text)
		{
			SpriteText price_spriteText = price_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (price_spriteText)
			{
				price_spriteText.Text = "";
			}
		}
		
		if (bonus_text)
		{
			SpriteText spriteText = bonus_text.GetComponent(typeof(SpriteText)) as SpriteText;
			if (spriteText)
			{
				spriteText.SetAnchor(SpriteText.Anchor_Pos.Middle_Right);
				Vector3 position = spriteText.transform.localPosition;
				position.x = 400;
				spriteText.transform.localPosition = position;
				
				spriteText.Text = "+" + itemBonus.ToString();
				if (spriteText)
				{
					spriteText.Text = "+" + itemBonus.ToString();
				
					// Status types not listed here, including the equip effects, leave just
					// "+itemBonus".
					switch(statusEffect.statusType)
					{
						case statusEffects.FIRE:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 168);
							break;
						case statusEffects.ICE:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 169);
							break;
						case statusEffects.POISON:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 170);
							break;
						case statusEffects.STUN:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 171);
							break;
						case statusEffects.KNOCKBACK:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 182);
							break;
						case statusEffects.STATUSIMMUNE:
							spriteText.Text += ", " + statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 180) + " "
											+ DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONGUI, 183);
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// True only while the event sequence exists, is running, is waiting for input and its current
	/// step matches action. Otherwise the result is false.
	/// </summary>
	public virtual bool CheckForCurrentAction(TUTORIAL_ACTIONS action)
	{
		return (gEventSequence && gEventSequence.EventRunning() && gEventSequence.WaitingForInput() && gEventSequence.CheckForCurrentAction(action));
	}

	/// <summary>
	/// With no event sequence running, every key is allowed. While a sequence runs and waits for
	/// input on the player's turn, or waits for the player's turn to begin, the key is handed to
	/// ProcessInput and its result is returned. In any other state during a sequence, only SELECT
	/// gets through.
	/// </summary>
	public virtual bool CheckValidInput(EVENT_KEYS eventKeys)
	{
		if (gEventSequence && gEventSequence.EventRunning())
		{
			if (gEventSequence.WaitingForInput() && (gDM.bPlayerTurn || gEventSequence.CheckForCurrentAction(TUTORIAL_ACTIONS.WAIT_FOR_PLAYER_TURN)))
			{
				return gEventSequence.ProcessInput((int)eventKeys);
			}
			else
			{
				return (eventKeys == EVENT_KEYS.SELECT);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Meant to run once per frame. Only the first matching action in the else-if chain is handled,
	/// and Navigate Back is checked separately after it.
	/// </summary>
	public virtual void HandleInput()
	{
		// The select branch is entered either for Fire1 without the right mouse button held, or
		// for a pending touch (bCanSelect) whose phase has ended.
		if ((HandleInputCheck("Fire1", false) && !Input.GetMouseButton(1)) || (bCanSelect && gPossibleSelect.phase == TouchPhase.Ended))
		{
			if (HandleInputCheck("Fire1", false))
			{
				// Fire1 is dropped unless PC controls are on, the joystick button 0 went down this
				// frame, or a touch is ready. This keeps mouse-style Fire1 from acting in the
				// other control modes.
				if (!gDM.bConsoleControls && !PlayerPrefsScript.PCControls ||	// Mouse Fire1 input
					gDM.bConsoleControls && !PlayerPrefsScript.PCControls && 	// Console Fire1 input
					!Input.GetKeyDown(KeyCode.JoystickButton0) && 
					(!bCanSelect || gPossibleSelect.phase != TouchPhase.Ended))
				{
					Debug.Log("Not Processing Fire1 input");
					return;
				}
			}
			
			// bCanSelect is cleared on every exit from this branch, so the same ended touch is not
			// handled again on a later call.
			if (!CheckValidInput(EVENT_KEYS.SELECT) || CheckForUIHits())
			{
				bCanSelect = false;
				return;
			}
			
			// A visible next-event button takes priority over selecting in the world. The left
			// mouse button must be released so that a held click does not advance the event.
			if (gNextEventButton && gNextEventButton.transform.renderer.isVisible &&
				!Input.GetMouseButton(0))
			{
				bCanSelect = false;
				NextEvent();
				return;
			}
			
			// Console controls pick with the cursor. A finished touch always uses the
			// pointer-based selection, even in console mode.
			if (gDM.bConsoleControls && !(bCanSelect && gPossibleSelect.phase == TouchPhase.Ended))
			{
				HandleCursorSelect();
			}
			else
			{
				HandleMouseSelect();
			}

			bCanSelect = false;
		}
		else if (HandleInputCheck("End Turn", false))
		{
			if (!CheckValidInput(EVENT_KEYS.END_TURN)) return;
			
			// The turn can only end when movement is not free, it is the player's turn and no
			// player is moving.
			if (!gDM.bFreeMove && gDM.bPlayerTurn && !gDM.IsPlayerMoving())
			{
				bool abAllAttacked = true;
				Transform[] playerList = gDM.GetPlayerList();
				EntityInfo[] players = new EntityInfo[playerList.Length];
				EntityInfo entity = null;
				
				// abAllAttacked stays true only if every player's EntityInfo reports HasAttacked.
				// The turn is ended at once only in that case.
				for (int i = 0; i < playerList.Length; i++)
				{
					entity = playerList[i].GetComponent(typeof(EntityInfo)) as EntityInfo;
					
					if (!entity.HasAttacked()) abAllAttacked = false;
				}
			
				if (!abAllAttacked)
				{
					// If any player has not attacked, the game is paused and a confirmation panel
					// is shown instead of ending the turn. If the GUI root is not found, the
					// method returns without ending the turn.
					GameObject eziGUI = GameObject.Find("EZ GUI");
					if (eziGUI)
					{
						Transform tfm = eziGUI.transform.Find("Game Panel Manager");
						UIPanelManager uiPanelManager = tfm.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
						
						
						gDM.gPauseGame = true;
						
						uiPanelManager.BringIn("Confirm End Turn Panel");
					}
					
					return;
				}
			
				// EndTurn runs as a coroutine on this component, so the turn change can span
				// several frames.
				StartCoroutine(
					gDM.EndTurn()
				);
				return;
			}
		}
		else if (HandleInputCheck("Inventory", false))
		{
			if (!CheckValidInput(EVENT_KEYS.INVENTORY)) return;
			
			if (gDM.bPlayerTurn && !bBlockInput)
			{
				ToggleCharacterCard();
			}
		}
		else if (HandleInputCheck("Change Players", false))
		{
			if (!CheckValidInput(EVENT_KEYS.CHANGE_PLAYERS)) return;
			
			if (gDM.bPlayerTurn && !bBlockInput)
			{
				gDM.cycleEntity(true);
			}
		}
		else if (HandleInputCheck("Change Ability", false))
		{
			if (!CheckValidInput(EVENT_KEYS.CHANGE_ABILITY)) return;
			
			if (gDM.bPlayerTurn && !bBlockInput)
			{
				gDM.cycleAbility(true);
			}
		}
		else if (HandleInputCheck("Pause", false))
		{
			// Pause skips CheckValidInput and is refused only while an event is running.
			if (gDM.bEventRunning) return;
			
			gDM.PauseGame(true);
			
			StartCoroutine(PauseGame());
			return;
		}
		else if (HandleInputCheck("Rotate Left", false))
		{
			if (!CheckValidInput(EVENT_KEYS.ROTATE)) return;
			
			// Rotation also pauses the game before turning the camera 90 degrees. Rotate Right
			// uses -90.
			gDM.PauseGame(true);
			
			GameObject eziCamera = GameObject.Find("Camera");
			DungeonCamera dungeonCamera = eziCamera.GetComponent(typeof(DungeonCamera)) as DungeonCamera;
			dungeonCamera.RotateAround(90);
		}
		else if (HandleInputCheck("Rotate Right", false))
		{
			if (!CheckValidInput(EVENT_KEYS.ROTATE)) return;
			
			gDM.PauseGame(true);
			
			GameObject eziCamera = GameObject.Find("Camera");
			DungeonCamera dungeonCamera = eziCamera.GetComponent(typeof(DungeonCamera)) as DungeonCamera;
			dungeonCamera.RotateAround(-90);

		}
		else if (HandleInputCheck("Reset Camera", false))
		{
			// Reset Camera and Ability Wheel reuse the ROTATE event key, so an event sequence
			// gates them the same way as rotation.
			if (!CheckValidInput(EVENT_KEYS.ROTATE)) return;
			
			gDM.ResetCamera();
		}
		else if (HandleInputCheck("Ability Wheel", false))
		{
			if (!CheckValidInput(EVENT_KEYS.ROTATE)) return;
			
			AbilityWheel();
		}
		else if (Input.GetKeyDown("1"))
		{
			// The "1" key saves with no gate from the event sequence.
			gDM.SaveGame(true);
		}
		
		
		if (Input.GetButtonDown("Navigate Back"))
		{
			// Simulate the back button being pressed.
			UIGamepadManager.instance.FindAndNavigateBack();
		}
		else if (Input.GetButtonUp("Navigate Back"))
		{
			// The release of Navigate Back is reported separately from its press, so the gamepad
			// manager can track the button being held.
			UIGamepadManager.instance.CanReleaseButton();
		}
	}
}
