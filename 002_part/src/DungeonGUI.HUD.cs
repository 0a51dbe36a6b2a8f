/*
 * Drives the dungeon HUD: it slides the control bar, the pause, inventory and camera-reset
 * buttons, the ability panel, the end-turn button and the target box on and off screen with
 * iTween, and fills the player and target stat panels. Each slide snaps its object to a fixed
 * start point and then tweens it to a fixed end point over 0.5 seconds. Flags such as
 * gMainHUDVisible, bEndTurnVisible and bTargetBoxOnScreen keep a repeated show or hide from
 * replaying. The methods chain: SetMainHUD drives ToggleAbilityButton, setTargetEnabled and
 * ToggleEndTurn, and ToggleEndTurn drives ToggleAbilityButton again.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang;

public partial class DungeonGUI : MonoBehaviour {

	/// <summary>
	/// Restores the skip button only when bTurnSkipButtonBackOn is set, optionally slides the HUD
	/// back in, dismisses the pause menu, and clears gDM.gPauseGame as the final step.
	/// </summary>
	public virtual void ResumeGame( bool turnHudOn )
	{
		if ( bTurnSkipButtonBackOn )
			SetSkipButton(true);
		
		if ( turnHudOn )
			SetMainHUD(true,true,true);

		gPauseMenu.Dismiss();		
		gDM.gPauseGame = false;
	}

	public virtual void SetMainHUD(bool onOff,  bool pauseOn, bool combatOnOff) 
	{
		// The gMainHUDVisible guard skips the tweens on a repeated show or hide, but the tutorial
		// and onOff blocks after this if/else still run on every call.
		if ( onOff && !this.gMainHUDVisible )
		{
			this.gMainHUDVisible = true;
			// Snapping to the start point first means the spring always runs the same path, here
			// from y -250 up to 60, wherever the bar was left.
			gControlBarTransform.position = new Vector3(0, -250, 480);
			iTween.MoveTo(gControlBarTransform.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(0, 60, 480), 
				         "time", 0.5f,
				         "easeType", iTween.EaseType.spring
				         ) );
			
			// The ability panel comes in with the HUD only outside free-move.
			ToggleAbilityButton(!gDM.bFreeMove);
			// pause button
			
			gPauseButton.transform.position = new Vector3(screenLSide, 624 , 301);
			iTween.MoveTo (gPauseButton.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(screenLSide, 374, 301) ,
				         "time",  0.5f ,
				         "easeType", iTween.EaseType.spring
				         ) );
			


			// inventory button
			
			gInvButton.transform.position = new Vector3(screenRSide, 624 , 301);
			iTween.MoveTo (gInvButton.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(screenRSide, 374, 301) ,
				         "time",  0.5f ,
				         "easeType", iTween.EaseType.spring
				         ) );

			// The camera-reset button uses the same 250-unit drop as the pause button, from 524 to
			// 274, so it rests 100 units below it on the left edge.
			gCameraResetButton.transform.position = new Vector3(screenLSide,524,301);
			iTween.MoveTo (gCameraResetButton.gameObject, 
			               iTween.Hash( 
			         "position", new Vector3(screenLSide,274,301) ,
			         "time",  0.5f ,
			         "easeType", iTween.EaseType.spring
			         ) );
			// The target box is shown only if the dungeon manager reports a target.
			setTargetEnabled(gDM.TargetExists());
			
		}
		else if ( !onOff && this.gMainHUDVisible )
		{
			// The hide path reverses each show tween, moving every element from its on-screen
			// point back to its off-screen one.
			this.gMainHUDVisible = false;
			gControlBarTransform.position = new Vector3(0, 60, 480);
			iTween.MoveTo(gControlBarTransform.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(0, -250, 480), 
				         "time", 0.5f,
				         "easeType", iTween.EaseType.spring
				         ) );
			
			ToggleAbilityButton(false);

			// pause button
			
			gPauseButton.transform.position = new Vector3(screenLSide, 374 , 301);
			iTween.MoveTo (gPauseButton.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(screenLSide, 624, 301) ,
				         "time",  0.5f ,
				         "easeType", iTween.EaseType.spring
				         ) );
			


			// inventory button
			
			gInvButton.transform.position = new Vector3(screenRSide, 374 , 301);
			iTween.MoveTo (gInvButton.gameObject, 
				iTween.Hash( 
				         "position", new Vector3(screenRSide, 624, 301) ,
				         "time",  0.5f ,
				         "easeType", iTween.EaseType.spring
				         ) );
			
			gCameraResetButton.transform.position = new Vector3(screenLSide,274,301);
			iTween.MoveTo (gCameraResetButton.gameObject, 
			               iTween.Hash( 
			         "position", new Vector3(screenLSide,524,301) ,
			         "time",  0.5f ,
			         "easeType", iTween.EaseType.spring
			         ) );
			
			// setTargetEnabled(false) also calls SetAttackEnabled(false, ...), so hiding the HUD
			// clears the attack state as well.
			setTargetEnabled(false);
			ToggleEndTurn(false);
			
		}
		
		// Runs on every call, whatever the visibility flag, so the tutorial message follows the
		// HUD state.
		gTutorialMessage.Hide(!onOff);
		
		// These buttons are re-enabled on every show call; end-turn appears only on the player's
		// turn outside free-move, and ForceDisplayStats repaints the stat panels.
		if (onOff)
		{
			ToggleInventoryButton(true);
			ToggleResetCameraButton(true);
			if(gDM.bPlayerTurn && !gDM.bFreeMove)
				ToggleEndTurn(true);
			ToggleAbilitySelect(true);
			gDM.ForceDisplayStats();
		}

	}
	

	
	/// <summary>
	/// Showing always resets the ability scroll to 0 and replays the slide from y -670 to -360,
	/// even when the panel is already up; hiding runs only while gAbilityVisible is set.
	/// </summary>
	public virtual void ToggleAbilityButton(bool enable)
	{
		if(enable)
		{
			gAbilitySelect.ScrollPosition = 0;
			gAbilityBg.transform.position = new Vector3(screenRSide, -670, 480);
			Hashtable gTempArgs = iTween.Hash(
				"position", new Vector3(screenRSide, -360, 480) , 
				"time",  0.5f ,
				"easeType", iTween.EaseType.spring);
			iTween.MoveTo (gAbilityBg.gameObject, gTempArgs);
			gAbilityVisible = true;
		}
		else if(!enable)
		{
			if(gAbilityVisible)
			{
				gAbilityBg.transform.position = new Vector3(screenRSide, -360, 480);
				Hashtable gTempArgs = iTween.Hash(
					"position", new Vector3(screenRSide, -670, 480) , 
					"time",  0.5f ,
					"easeType", iTween.EaseType.spring);
				iTween.MoveTo (gAbilityBg.gameObject, gTempArgs);
				gAbilityVisible = false;
			}
		}
	}
	
	/// <summary>
	/// Takes the player's controls away during the enemy phase without touching gMainHUDVisible, so
	/// the HUD frame stays up.
	/// </summary>
	public virtual void SetEnemyHUD()
	{
		ToggleInventoryButton(false);
		ToggleEndTurn(false);
		ToggleResetCameraButton(false);
		gAbilitySelect.controlIsEnabled = false;
	}
	
	/// <summary>
	/// The button sits at y -200, or at -180 on cell-phone screens. It enters from screenMultiplier
	/// + 210 and leaves toward screenMultiplier + 250, and the ability panel moves with it each
	/// time.
	/// </summary>
	public virtual void ToggleEndTurn( bool enable )
	{
		float yVal = -200;
		if(bCellPhoneScreen)
			yVal = -180;
		if(enable && !bEndTurnVisible)
		{
			gEndButtonBg.transform.position = new Vector3(screenMultiplier + 210, yVal, 485);
			iTween.MoveTo(gEndButtonBg.gameObject, iTween.Hash (
				"position", new Vector3(screenRSide, yVal, 485), 
				"time", 0.5f,
				"easeType", iTween.EaseType.spring) );
			bEndTurnVisible = true;
			ToggleAbilityButton(true);
		}
		else if(!enable && bEndTurnVisible)
		{
			gEndButtonBg.transform.position = new Vector3(screenRSide, yVal, 485);
			iTween.MoveTo(gEndButtonBg.gameObject, iTween.Hash (
				"position", new Vector3(screenMultiplier + 250, yVal, 485), 
				"time", 0.5f,
				"easeType", iTween.EaseType.spring) );
			bEndTurnVisible = false;
			ToggleAbilityButton(false);
		}
	}
	
	/// <summary>
	/// Sets only this class's own flag; InputBlocked also checks bBlockScreen and
	/// gDM.bWaitForDeath, so clearing it here does not unblock input while either of those is set.
	/// </summary>
	public virtual void BlockInput(bool block)
	{
		bBlockInput = block;
	}
	
	public virtual bool InputBlocked( )
	{
		return (bBlockInput || bBlockScreen || gDM.bWaitForDeath);
	}

	/// <summary>
	/// Fills the player panel from the entity: group icons, name, HP with shield, portrait, current
	/// ability, and status icons.
	/// </summary>
	public virtual void displayCurrentStats(EntityInfo entityInfo, PlayerInfo playerInfo)
	{
		string HPDisplay = null;
		entityStats stats = entityInfo.stats;

		// mask the stats from player while in free select
		if ( gDM.bFreeMove && gDM.allowGroupMove)
		{
			// Picks the icon by loaded level index: levels 0–4 and 16–19 show gGroupIcon, the rest
			// show gGroupIcon2. For example, level 17 shows gGroupIcon and level 10 shows
			// gGroupIcon2.
			if(Application.loadedLevel < 5 || (Application.loadedLevel > 15 && Application.loadedLevel < 20))
			{
				gGroupIcon.Hide(false);
				gGroupIcon2.Hide(true);
			}
			else
			{
				gGroupIcon.Hide(true);
				gGroupIcon2.Hide(false);
			}
			
		}
		else
		{
			gGroupIcon.Hide(true);
			gGroupIcon2.Hide(true);
		}
		
		// In group free-move the name label shows a localized group string in place of the entity
		// name.
		if ( gDM.bFreeMove && gDM.allowGroupMove)
		{
			gNameLabel.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.String, 139) ;
		}
		else if ( gNameLabel && gNameLabel.text != stats.entityName )
			gNameLabel.Text = stats.entityName;
		
		// For 35 of 50 health the text is gHPFormat + "35/50". A positive shield adds "+10",
		// wrapped in a purple Color and Color.white on gHPLabel but with no colors on gHPLabelDS.
		HPDisplay = gHPFormat + entityInfo.getHealth() + "/" + entityInfo.getHealthMax();
		gHPLabel.Text = HPDisplay;
		gHPLabelDS.Text = HPDisplay;
		if(entityInfo.GetCurrentShieldAmount() > 0)
		{
			gHPLabel.Text = gHPLabel.Text + new Color(0.7372549f, 0.11764706f, 0.7372549f) + "+" + entityInfo.GetCurrentShieldAmount() + Color.white;
			gHPLabelDS.Text = gHPLabelDS.Text + "+" + entityInfo.GetCurrentShieldAmount();
		}
		
		float scrollPos = new float();
		float portraitIndex = stats.portraitIndex;
		if ( gPlayerSelect )
		{
			// Maps the portrait index onto the 0..1 scroll range over Count entries. For example,
			// index 3 of 7 portraits gives 3 / 6 = 0.5; portraitIndex is a float, so the division
			// is not truncated.
			scrollPos = portraitIndex / ( gPlayerSelect.Count - 1);
			gPlayerSelect.ScrollPosition = scrollPos ;
		}

		// For enemies, ability ID 56 is looked up in the player abilities table and every other ID
		// in the enemy abilities table. The text is compared before it is written, so unchanged
		// names are left as they are.
		if ( entityInfo.getCurrentAttack() != null )
		{
			if ( entityInfo.IsEnemy )
			{
				if ( entityInfo.getCurrentAttack().attackNameID == 56 )
					gAbilityName.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TableAbilities, 56);
				else if ( gAbilityName && gAbilityName.text != DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TableEnemyAbilities, entityInfo.getCurrentAttack().attackNameID) )
					gAbilityName.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TableEnemyAbilities, entityInfo.getCurrentAttack().attackNameID);
			}
			else if ( gAbilityName && gAbilityName.text != DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TableAbilities, entityInfo.getCurrentAttack().attackNameID) )
				gAbilityName.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TableAbilities, entityInfo.getCurrentAttack().attackNameID);
			
			if ( gAbilitySelect )
			{
				float iconIndex = entityInfo.getCurrentAttack().iconIndex;
				scrollPos = iconIndex / ( gAbilitySelect.Count - 1);
				gAbilitySelect.ScrollPosition = scrollPos;
				// The ability selector locks once the entity has attacked this turn.
				if ( entityInfo.HasAttacked() )
					gAbilitySelect.controlIsEnabled = false;
				else
					gAbilitySelect.controlIsEnabled = true;
			}
		}
		
		// All four status icons are hidden first, then each matching effect re-shows its icon. A
		// repeated effect just shows the same icon again, and any other status type shows nothing.
		UnityScript.Lang.Array status = entityInfo.GetCurrentStatus();
		StatusEffect[] statArray = (StatusEffect[])status.ToBuiltin(typeof(StatusEffect));
		if(gFireStatus)
			gFireStatus.Hide(true);
		if(gFrozenStatus)
			gFrozenStatus.Hide(true);
		if(gPoisonedStatus)
			gPoisonedStatus.Hide(true);
		if(gStunnedStatus)
			gStunnedStatus.Hide(true);
		for(var index = 0; index < statArray.Length; index++)
		{
			if(statArray[index].statusType == statusEffects.FIRE)
			{
				if(gFireStatus)
					gFireStatus.Hide(false);
			}
			else if(statArray[index].statusType == statusEffects.ICE)
			{
				if(gFrozenStatus)
					gFrozenStatus.Hide(false);
			}
			else if(statArray[index].statusType == statusEffects.POISON)
			{
				if(gPoisonedStatus)
					gPoisonedStatus.Hide(false);
			}
			else if(statArray[index].statusType == statusEffects.STUN)
			{
				if(gStunnedStatus)
					gStunnedStatus.Hide(false);
			}
		}
	}

	
	/// <summary>
	/// Fills the target panel in the same way as the player panel, but from values passed in rather
	/// than from an entity.
	/// </summary>
	public virtual void displayTargetStats(entityStats stats, string nameString, int healthCurrent, int healthMax,  int shieldAmount, UnityScript.Lang.Array status)
	{
		string HPDisplay = null;
		
		float scrollPos = new float();
		
		float portraitIndex = stats.portraitIndex;
		if ( gEnemyProfilePic )
		{
			scrollPos = portraitIndex / (gEnemyProfilePic.Count - 1);
			if ( gEnemyProfilePic.ScrollPosition != scrollPos)
				gEnemyProfilePic.ScrollPosition =scrollPos;	
		}
		
		if ( gEnemyNameLabel && gEnemyNameLabel.text != nameString )
			gEnemyNameLabel.Text = nameString;
		
		HPDisplay = gHPFormat + healthCurrent + "/" + healthMax;
		// The HP labels are rewritten only when the text differs from the new HP string.
		if ( gEnemyHPLabel && gEnemyHPLabel.text != HPDisplay )
		{
			gEnemyHPLabel.Text = HPDisplay;
			gEnemyHPLabelDS.Text = HPDisplay;
		}
		if(shieldAmount > 0)
		{
			gEnemyHPLabel.Text = gEnemyHPLabel.Text + new Color(0.7372549f, 0.11764706f, 0.7372549f) + "+" + shieldAmount;
			gEnemyHPLabelDS.Text = gEnemyHPLabelDS.Text + "+" + shieldAmount;
		}
		
				// Uses the same hide-all-then-show pattern as the player panel, with the target's
				// own icon set.
				StatusEffect[] statArray = (StatusEffect[])status.ToBuiltin(typeof(StatusEffect));
				if(gTargetFireStatus)
					gTargetFireStatus.Hide(true);
				if(gTargetFrozenStatus)
					gTargetFrozenStatus.Hide(true);
				if(gTargetPoisonedStatus)
					gTargetPoisonedStatus.Hide(true);
				if(gTargetStunnedStatus)
					gTargetStunnedStatus.Hide(true);
				for(var index = 0; index < statArray.Length; index++)
				{
					if(statArray[index].statusType == statusEffects.FIRE)
					{
						if(gTargetFireStatus)
							gTargetFireStatus.Hide(false);
					}
					else if(statArray[index].statusType == statusEffects.ICE)
					{
						if(gTargetFrozenStatus)
							gTargetFrozenStatus.Hide(false);
					}
					else if(statArray[index].statusType == statusEffects.POISON)
					{
						if(gTargetPoisonedStatus)
							gTargetPoisonedStatus.Hide(false);
					}
					else if(statArray[index].statusType == statusEffects.STUN)
					{
						if(gTargetStunnedStatus)
							gTargetStunnedStatus.Hide(false);
					}
				}
		
		
	}

	/// <summary>
	/// Fills the target panel for a target with no stats: name, portrait, and subText in place of
	/// the HP line, with all status icons hidden.
	/// </summary>
	public virtual void displayStaticTarget(string nameString, float portraitIndex, string subText )
	{
		string HPDisplay = null;
		
		float scrollPos = new float();
		
		if ( gEnemyProfilePic )
		{
			// Uses the same 0..1 mapping as displayTargetStats, taking the portrait index
			// directly.
			scrollPos = portraitIndex / (gEnemyProfilePic.Count - 1);
			if ( gEnemyProfilePic.ScrollPosition != scrollPos)
				gEnemyProfilePic.ScrollPosition =scrollPos;	
		}
		
		if ( gEnemyNameLabel && gEnemyNameLabel.text != nameString )
			gEnemyNameLabel.Text = nameString;
		
		if ( gEnemyHPLabel && gEnemyHPLabel.text != HPDisplay )
		{
			gEnemyHPLabel.Text = subText;
			gEnemyHPLabelDS.Text = subText;
			
		}
		


				if(gTargetFireStatus)
					gTargetFireStatus.Hide(true);
				if(gTargetFrozenStatus)
					gTargetFrozenStatus.Hide(true);
				if(gTargetPoisonedStatus)
					gTargetPoisonedStatus.Hide(true);
				if(gTargetStunnedStatus)
					gTargetStunnedStatus.Hide(true);
			
	}

	/// <summary>
	/// The x offset places the box past the right half of the player-select background, plus the
	/// arrow width and a 100-unit gap. For example, x 100, width 200 and arrow width 50 give 100 +
	/// 100 + 50 + 100 = 350.
	/// </summary>
	public virtual void setTargetEnabled(bool enable)
	{
		float screenOffset;
		if(enable && !bTargetBoxOnScreen)
		{
			screenOffset = gPlayerSelectBg.transform.position.x + gPlayerSelectBg.width/2 + gAttackArrow.width + 100;
			
			gTargetBox.position = new Vector3(screenOffset, -588, 485);
			
			
			// Uses easeOutQuad rather than the spring used by the other panels, moving from y -588
			// up to -270.
			iTween.MoveTo(gTargetBox.gameObject, iTween.Hash(
				"position", new Vector3(screenOffset, -270, 485),
				"time", 0.5f,
				"easeType", iTween.EaseType.easeOutQuad
				)
			              );
			bTargetBoxOnScreen = true;
		}
		else if(!enable && bTargetBoxOnScreen)
		{
			screenOffset = gPlayerSelectBg.transform.position.x + gPlayerSelectBg.width/2 + gAttackArrow.width + 100;
			
			gTargetBox.position = new Vector3(screenOffset, -278, 485);
			
			iTween.MoveTo(gTargetBox.gameObject, iTween.Hash(
				"position", new Vector3(screenOffset, -588, 485),
				"time", 0.5f,
				"easeType", iTween.EaseType.easeOutQuad
				)
			              );
			bTargetBoxOnScreen = false;
			
			// Hiding the target box also disables the attack, passing nulls and false.
			SetAttackEnabled(false, null, null, null, false);
		}
		
	}
	
	/// <summary>
	/// Clears bArrowIsAnimating.
	/// </summary>
	public virtual void ArrowNotAnimating()
	{
		bArrowIsAnimating = false;
	}
}
