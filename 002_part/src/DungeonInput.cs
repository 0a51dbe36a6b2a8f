/*
 * Routes button and slider callbacks from the EZ GUI hierarchy to gameplay, settings and
 * scene-loading actions. Start looks up the DungeonMaster, DungeonGUI and Tutorial on the
 * "Dungeon" object, attaches input delegates to the sound-effects slider and the ability button,
 * localizes toggle labels, and then copies stored preferences into the options widgets. In-game
 * handlers forward to DungeonMaster and DungeonGUI, many behind a shared turn-and-input guard, and
 * they use gDM.gPauseGame as the pause flag while confirmation panels are open. Menu handlers find
 * panels by path under "EZ GUI", write PlayerPrefs and PlayerPrefsScript statics, and pick a scene
 * index before loading it. That index is shifted by one on most Android devices.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class DungeonInput : MonoBehaviour
{
	/// <summary>
	/// Filled in by Start from the "Dungeon" object. These stay null in scenes without that object,
	/// which is why handlers that can run from the main menu test gDM before using it.
	/// </summary>
	protected DungeonMaster gDM;
	protected DungeonGUI gGUI;
	protected Tutorial gTut;
	
	/// <summary>
	/// Cached by Start and read by MusicSlider and SoundEffectsSlider. ReadPlayerPrefs does its own
	/// local lookups and does not use these fields.
	/// </summary>
	private UISlider musicSlider;
	private UISlider effectsSlider;
	/// <summary>
	/// The object named "BG Music". MusicSlider writes the slider value straight into its
	/// AudioSource volume.
	/// </summary>
	private GameObject bgMusic;
	
	/// <summary>
	/// The HUD button for in-game sphere attacks. Its presses reach
	/// DungeonInputDelegate.AbilitySelectDelegate through the delegate that Start registers.
	/// </summary>
	private UIButton abilityButton;
	
	private UIButton sphereDragButton;
	public PlayerPrefsScript playerPrefsScript;
	
	private int scrollListIndex; // this this list, 0 is the top of the list and n is bottom (with n being 1 less than the total levels).
	
	/// <summary>
	/// Order matters here. The component lookups come first so that the final ReadPlayerPrefs call
	/// can apply god mode to gDM, and the widget lookups must happen before delegates are attached
	/// to them.
	/// </summary>
	public virtual void Start()
	{	
		// Get DungeonMaster
		GameObject go = GameObject.Find("Dungeon");
		// With no "Dungeon" object, gDM, gGUI and gTut all stay null, and the later gDM checks
		// leave the game untouched.
		if(go)
		{
			gDM = go.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
			gGUI = go.GetComponent(typeof(DungeonGUI)) as DungeonGUI;
			gTut = go.GetComponent(typeof(Tutorial)) as Tutorial;
		}

		GameObject ezGUI = GameObject.Find("EZ GUI");	
		
		// Music slider in Options Panel
		Transform t = null;
		// Each widget lookup needs the EZ GUI root. A missing root or path leaves the field null,
		// and the null tests below skip that wiring.
		if(ezGUI)
			t = ezGUI.transform.Find("MainMenu/Options Panel/Music/Music Slider");
		 
		if(t)
			musicSlider = t.GetComponent(typeof(UISlider)) as UISlider;
		
		// SFX slider in Options Panel
		Transform tsfx = null;
		if(ezGUI)
			tsfx = ezGUI.transform.Find("MainMenu/Options Panel/Sound Effects/SFX Slider");
		
		if(tsfx)
			effectsSlider = tsfx.GetComponent(typeof(UISlider)) as UISlider;
		
		// Add DungeonInputDelegates
		DungeonInputDelegate dungeonInputDel = null;
		// The DungeonInputDelegate is expected on the slider's own GameObject, and its
		// SoundEffectsDelegate then receives the slider's input events. The music slider gets no
		// delegate here.
		if(effectsSlider)
		{
			dungeonInputDel = effectsSlider.GetComponent(typeof(DungeonInputDelegate)) as DungeonInputDelegate;
			effectsSlider.AddInputDelegate(dungeonInputDel.SoundEffectsDelegate);
		}
				
		// Ability Button (for in-game sphere attacks)
		Transform t1 = null;
		if(ezGUI)
			t1 = ezGUI.transform.Find("HUD/Control Bar/AbilityButton");
		if(t1)
			abilityButton = t1.GetComponent(typeof(UIButton)) as UIButton;
		
		if(abilityButton)
		{
			// The same local variable is reused for the ability button's own DungeonInputDelegate
			// component.
			dungeonInputDel = abilityButton.GetComponent(typeof(DungeonInputDelegate)) as DungeonInputDelegate;
			abilityButton.AddInputDelegate(dungeonInputDel.AbilitySelectDelegate);
		}
		
		// Set Difficult Text
		GameObject temp = GameObject.Find("EZ GUI");
		Transform dTran = temp.transform.Find("MainMenu/Options Panel/Difficulty");
		if(dTran)
		{
			UIStateToggleBtn dBtn = dTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			// The difficulty toggle has four states, 0 to 3, which are the same values
			// ToggleDifficulty and the Set*Difficulty methods store. Each state takes its label
			// from consecutive ui_gui entries. Without a localization instance, the labels are
			// left as they are.
			if(DMLocalization.instance)
			{
				dBtn.SetStateLabel(0, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 132));
				dBtn.SetStateLabel(1, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 133));
				dBtn.SetStateLabel(2, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 134));
				dBtn.SetStateLabel(3, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 135));
			}
		}
		
		// Set camera style text
		Transform cameraT = temp.transform.Find("MainMenu/Options Panel/Camera Style Parent/Camera Style");
		if (cameraT) 
		{
			UIStateToggleBtn cBtn = cameraT.GetComponent (typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			// The camera style toggle has two states, 0 and 1. ToggleCameraStyle stores the chosen
			// state as PlayerPrefsScript.gCameraStyle.
			if (DMLocalization.instance) 
			{
				cBtn.SetStateLabel(0, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 136));
				cBtn.SetStateLabel(1, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.ui_gui, 137));
			}
		}
		
		
		// Find background music from main menu
		bgMusic = GameObject.Find("BG Music");

		// Read Menu PlayerPrefs
		ReadPlayerPrefs();
	}
	
	// Loading of Cutscene
	public virtual void LoadCutsceneDemo()
	{
		// Get Info
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Loading Panel");			
		}
		
		
		// Scene index 2 is loaded whether or not the EZ GUI root, and so the loading panel, was
		// found.
		Application.LoadLevel(2);
	}
	
	// Next Level from loot panel
	public virtual void LoadNextLevel()
	{
		// Delegates directly to DungeonMaster and assumes gDM was found, so this is for dungeon
		// scenes only.
		gDM.LoadNextLevel();
	}
	
	// End Turn GUI calls this
	public virtual void EndTurn()
	{			
		// This is the shared in-game guard: it must be the player's turn, input must not be
		// blocked, the game must not have ended, and the END_TURN event must be allowed. If any
		// test fails, the press is ignored.
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded() && gGUI.CheckValidInput(EVENT_KEYS.END_TURN))
		{

			// Check the entities if we can end their turn
			bool canEndTurn = true;
			
			Transform[] playerList = gDM.GetPlayerList();
			EntityInfo[] playerInfoList = new EntityInfo[playerList.Length];
			EntityInfo playerInfo = null;
			// If any single player entity reports HasAttacked as false, the turn is not ended at
			// once. With zero players, canEndTurn stays true and the turn ends.
			for(int i = 0; i < playerList.Length; ++i)
			{
				playerInfo = playerList[i].GetComponent(typeof(EntityInfo)) as EntityInfo;
				if(!playerInfo.HasAttacked())
					canEndTurn = false;
			}
			
			if(canEndTurn == false)
			{
				// Confirmation Panel Bring In
				GameObject tempGO = GameObject.Find("EZ GUI");
				if(tempGO)
				{
					Transform t = tempGO.transform.Find("Game Panel Manager");
					UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
					// Pausing before the confirmation panel appears holds gameplay. DontEndTurn
					// and ConfirmEndTurn both clear this flag again.
					gDM.gPauseGame = true;
					panelClass.BringIn("Confirm End Turn Panel");
				}
			}
			
			else
				StartCoroutine(gDM.EndTurn());
			
		}
	}
	
	// Don't end turn
	public virtual void DontEndTurn()
	{
		// Cancels the confirmation by clearing the pause flag and dismissing whatever the "Game
		// Panel Manager" currently shows.
		gDM.gPauseGame = false;
		GameObject tempGO = GameObject.Find("EZ GUI");
		if(tempGO)
		{
			Transform t = tempGO.transform.Find("Game Panel Manager");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			gDM.gPauseGame = false;
			panelClass.Dismiss();
		}
	}
	
	// End Turn GUI calls this
	public virtual void ConfirmEndTurn()
	{
		// Unpauses and dismisses the confirmation first. It then re-runs the same guard as
		// EndTurn, so the turn only ends if the game state still allows it.
		gDM.gPauseGame = false;
		
		// Confirmation Panel Dismiss
		GameObject tempGO = GameObject.Find("EZ GUI");
		if(tempGO)
		{
			Transform t = tempGO.transform.Find("Game Panel Manager");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			gDM.gPauseGame = false;
			panelClass.Dismiss();
		}
		
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded() && gGUI.CheckValidInput(EVENT_KEYS.END_TURN))
			StartCoroutine(gDM.EndTurn());
	}
	
	public virtual void SkipCutscene()
	{
		// Advances the running event through its NextEvent. gDM.eventRunningGO has to be set,
		// which means an event must be in progress.
		gDM.eventRunningGO.NextEvent(false, true);
	}
	
	public virtual void ResetCamera()
	{
		if(gDM)
			gDM.ResetCamera();
	}
	
	public virtual void RotateCameraLeft()
	{
		// true rotates left and false rotates right. Both calls do nothing outside a dungeon.
		if(gDM)
			gDM.RotateCamera(true);
	}
		
	public virtual void RotateCameraRight()
	{
		if(gDM)
			gDM.RotateCamera(false);
	}
		
	public virtual void SelectPlayer()
	{
		Debug.Log("Loading Player Wheel");
		// Unlike EndTurn, this only checks that it is the player's turn. It hides the main HUD and
		// then opens the player wheel.
		if(gDM && gDM.bPlayerTurn)
		{
			gGUI.SetMainHUD(false, false,false);
			gGUI.PlayerWheel();
		}
	}
	
	/// <summary>
	/// Passes the tile and target cached as statics on DungeonMaster to SelectTile, so the attack
	/// lands on whatever was cached at the last selection.
	/// </summary>
	public virtual void ConfirmAttack()
	{		
		Debug.Log("ConfirmAttack()");

		// Pass in Updated's so we do not reference save values
		gDM.SelectTile(DungeonMaster.cachedTile, DungeonMaster.cachedTargetObj);
	}
	
	public virtual void SelectAbilityNext()
	{
		// true steps forward through the abilities and false steps back.
		gDM.cycleAbility(true);
	}
	
	public virtual void SelectAbilityPrevious()
	{
		gDM.cycleAbility(false);
	}
	
	public virtual void SelectPlayerNext()
	{
		// Uses the CHANGE_PLAYERS event key in the guard. targetXYChanged is raised before cycling
		// so DungeonMaster treats the focus as moved.
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded() && gGUI.CheckValidInput(EVENT_KEYS.CHANGE_PLAYERS)) // wait for the previous action to end
		{
			gDM.targetXYChanged = true;
			gDM.cycleEntity(true);
		}
	}
	
	public virtual void SelectPlayerPrevious()
	{
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded() && gGUI.CheckValidInput(EVENT_KEYS.CHANGE_PLAYERS))
		{
			gDM.targetXYChanged = true;
			gDM.cycleEntity(false);
		}
	}
	
	public virtual void SelectTargetNext()
	{
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded())
		{
		}
	}
	
	public virtual void SelectTargetPrevious()
	{
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.InputBlocked() && !gGUI.GameEnded())
		{
		}
	}
	
	public virtual void CharacterCardNext()
	{
		// true moves to the next character card and false moves to the previous one.
		gGUI.CycleCard(true);
	}
	
	public virtual void CharacterCardBack()
	{
		gGUI.CycleCard(false);
	}
	
	
	// Character Card
	public virtual void ToggleCharacterCard()
	{
		// Toggle on or off, but only when it is the player's turn
		if(gDM && gGUI && gDM.bPlayerTurn && !gGUI.GameEnded() && gGUI.CheckValidInput(EVENT_KEYS.END_TURN))
			gGUI.ToggleCharacterCard();
	}
	
	// Loot Popup
	public virtual void ToggleLootPopup()
	{
		// Passes null, so DungeonGUI receives no specific item with the toggle.
		gGUI.ToggleLootPopup(null);
	}
	
	// Toggle Lore Popup
	public virtual void ToggleLorePopup()
	{
		Debug.Log("ToggleLorePopup()");
		// Passes false and null to DungeonGUI's lore toggle; what these arguments select is
		// decided inside DungeonGUI.
		gGUI.ToggleLorePopup(false, null);
	}
	
	// Right Arrow in Lore Popup
	public virtual void LorePageRight()
	{
		Debug.Log("LorePageRight()");
		// true pages forward; LorePageLeft passes false.
		gGUI.LorePageNext(true);
	}
	
	
	// Left Arrow in Lore Popup
	public virtual void LorePageLeft()
	{
		Debug.Log("LorePageLeft()");
		gGUI.LorePageNext(false);
	}
	
	// Read what preferences we have saved
	public virtual void ReadPlayerPrefs()
	{	
		// Pushes the static PlayerPrefsScript values into the Options Panel and Dev Panel widgets.
		// Nothing happens without the EZ GUI root.
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform optionsTran = tempObj.transform.Find("MainMenu/Options Panel");
			Transform controlTran = optionsTran.Find("PC Controls");
			Transform difficultyTran = optionsTran.Find("Difficulty");
			Transform autosaveTran = optionsTran.Find("AutoSave Parent/AutoSave");
			Transform transparentWallsTran = optionsTran.Find("Transparent Walls");
			Transform musicTran = optionsTran.Find("Music/Music Slider");
			Transform sfxTran = optionsTran.Find("Sound Effects/SFX Slider");

			// The AutoSave toggle is optional and null-checked. The difficulty, transparent walls,
			// God Mode and FogOfWar buttons are dereferenced directly and so must exist.
			UIStateToggleBtn difficultyBtn = difficultyTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			UIStateToggleBtn autosaveBtn = null;
			if(autosaveTran)
				autosaveBtn = autosaveTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			UIStateToggleBtn transparentWallsBtn = transparentWallsTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			UISlider musicSlider = musicTran.GetComponent(typeof(UISlider)) as UISlider;
			UISlider sfxSlider = sfxTran.GetComponent(typeof(UISlider)) as UISlider;
			
			// The stored difficulty number, 0 to 3, selects the matching toggle state.
			difficultyBtn.SetToggleState(PlayerPrefsScript.difficulty);
			if(autosaveBtn)
			{
				// Auto save is read through PlayerPrefsScript.GetBool rather than from a cached
				// static.
				if(PlayerPrefsScript.GetBool("AutoSave"))
					autosaveBtn.SetToggleState("On");
				else
					autosaveBtn.SetToggleState("Off");
			}
			if(PlayerPrefsScript.transparentWalls)
				transparentWallsBtn.SetToggleState("On");
			else
				transparentWallsBtn.SetToggleState("Off");
			
			// The sliders take the stored volumes directly, for example a musicVol of 0.5 puts the
			// music slider halfway.
			if(musicSlider)
				musicSlider.Value = PlayerPrefsScript.musicVol;
				
			if(sfxSlider)
				sfxSlider.Value = PlayerPrefsScript.soundVol;
			
			// Dev Panel
			Transform devPanelTran = tempObj.transform.Find("MainMenu/Dev Panel");	
			
			Transform godmodeTran = devPanelTran.Find("God Mode");
			UIStateToggleBtn godmodeBtn = godmodeTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			Transform fogofwarTran = devPanelTran.Find("FogOfWar");
			UIStateToggleBtn fogofwarBtn = fogofwarTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			// God mode is applied to DungeonMaster only when one exists. On the main menu, only
			// the button state changes.
			if(PlayerPrefsScript.bGodMode)
			{
				if(gDM)
					gDM.GodMode(true);
				godmodeBtn.SetToggleState("On");
			}
			else
			{
				if(gDM)
					gDM.GodMode(false);
				godmodeBtn.SetToggleState("Off");
			}
			
			if(PlayerPrefsScript.bFogOfWar)
				fogofwarBtn.SetToggleState("On");
			else
				fogofwarBtn.SetToggleState("Off");
		}

	}
	
	// PC Controls Btn
	public virtual void TogglePCControls()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform pcControlsTran = tempObj.transform.Find("MainMenu/Options Panel/PC Controls");
			UIStateToggleBtn tempPCControls = pcControlsTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			int temp = tempPCControls.StateNum;
			
			// State 1 means on and any other state means off. The value is written both to the
			// static and to persistent storage.
			if(temp == 1)
			{
				PlayerPrefsScript.PCControls = true;
				PlayerPrefsScript.SetBool("PCControls", true);
			}
			else
			{
				PlayerPrefsScript.PCControls = false;
				PlayerPrefsScript.SetBool("PCControls", false);
			}
		}
	}
	
	// Toggle Difficulty
	
	public virtual void ToggleDifficulty()
	{
		// Get Difficulty button
		GameObject temp = GameObject.Find("EZ GUI");
		if(temp)
		{
			Transform dTran = temp.transform.Find("MainMenu/Options Panel/Difficulty");
			UIStateToggleBtn dBtn = dTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			Debug.Log("Setting difficulty: " + dBtn.StateNum);
			// The button's state number becomes the difficulty as it is. For example, state 2
			// stores 2 in both PlayerPrefsScript.difficulty and the "iDifficulty" key.
			PlayerPrefsScript.difficulty = dBtn.StateNum;
			PlayerPrefs.SetInt("iDifficulty", dBtn.StateNum);
			// Changing difficulty during a dungeon turns off bNormalGoldDrop on the current
			// DungeonMaster.
			if(gDM) gDM.bNormalGoldDrop = false;
		}
	}
	
	// Camera Style Btn
	public virtual void ToggleCameraStyle()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform btnTran = tempObj.transform.Find("MainMenu/Options Panel/Camera Style Parent/Camera Style");
			
			UIStateToggleBtn btn = btnTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			int temp = btn.StateNum;

			// Set Prefs
			PlayerPrefsScript.gCameraStyle = temp;
			// The camera style is kept in the static for the current session and under
			// "cameraStyle" for later runs.
			PlayerPrefs.SetInt("cameraStyle", temp);

		}
	}
	
	// Fog of War Btn
	public virtual void ToggleFogOfWar()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform btnTran = tempObj.transform.Find("MainMenu/Dev Panel/FogOfWar");
			UIStateToggleBtn btn = btnTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			int temp = btn.StateNum;
			
			// State 1 enables fog of war and any other state disables it. Only the preference is
			// stored here; no DungeonMaster call is made.
			if(temp == 1)
			{
				PlayerPrefsScript.bFogOfWar = true;
				PlayerPrefsScript.SetBool("bFogOfWar", true);
			}
			else
			{
				PlayerPrefsScript.bFogOfWar = false;
				PlayerPrefsScript.SetBool("bFogOfWar", false);
			}
		}
	}
	
	// Transparent Walls Btn
	public virtual void ToggleTransparentWalls()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform btnTran = tempObj.transform.Find("MainMenu/Options Panel/Transparent Walls");
			UIStateToggleBtn btn = btnTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;

			int temp = btn.StateNum;
			DungeonCamera camScript = null;
			if(gDM)
				camScript = gDM.gCamera.GetComponent(typeof(DungeonCamera)) as DungeonCamera;
			
			// When turning on, transparency is enabled before RemoveWalls runs. When turning off,
			// ClearWalls runs while transparency is still on and is disabled afterwards. Both
			// branches raise targetXYChanged first.
			if(temp == 1)
			{
				if(camScript)
					camScript.enableTransparency = true;
				if(gDM)
				{
					// Force remove walls
					gDM.targetXYChanged = true;
					gDM.RemoveWalls();
				}
				
				PlayerPrefsScript.transparentWalls = true;
				PlayerPrefsScript.SetBool("transparentWalls", true);
			}
			else
			{
				if(gDM)
				{
					// Force clear walls
					gDM.targetXYChanged = true;
					gDM.ClearWalls();
				}
				
				if(camScript)
					camScript.enableTransparency = false;
				
				PlayerPrefsScript.transparentWalls = false;
				PlayerPrefsScript.SetBool("transparentWalls", false);
			}
		}
	}
	
	
	// Music Slider
	public virtual void MusicSlider()
	{
		// Needs bgMusic and musicSlider from Start. The volume is applied to the live AudioSource
		// at once and also saved through SetMusicVol.
		AudioSource temp = bgMusic.GetComponent(typeof(AudioSource)) as AudioSource;
		temp.volume = musicSlider.Value;
		PlayerPrefsScript.SetMusicVol(musicSlider.Value);
	}
	// SFX Slider
	public virtual void SoundEffectsSlider()
	{
		// Only persists the value; the effects slider's own delegate is registered in Start.
		PlayerPrefsScript.SetSoundVol(effectsSlider.Value);
	}
	
	public virtual void RestartLevel()
	{
		// Get Restart Confirm Panel
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// DismissImmediate removes the current main-menu panel without waiting before the
			// restart confirmation is brought in. The main HUD is hidden as well.
			panelManager.DismissImmediate();
			panelManager.BringIn("Restart Confirm Panel");
			
			gDM.myGUI.SetMainHUD(false, false, false);
		}
	}
	
	// Restart from autosave
	public virtual void RestartFromAutoSave()
	{
		// Delegates to the GUI reached through DungeonMaster.myGUI rather than through gGUI.
		gDM.myGUI.RestartFromAutoSave();
	}

	// Restart from beginning of level
	public virtual void RestartFromBeginningOfLevel()
	{		
		// Get Restart Panel
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.DismissImmediate();
			panelManager.BringIn("Restart Panel");
			
			gDM.myGUI.SetMainHUD(false, false, false);
		}
			
		// Set up player prefs
		PlayerPrefs.SetInt("FirstAttackMonitor" + Application.loadedLevel, 1);
		// A FirstAttackMonitor key for the current scene is set to 1 first, for example
		// "FirstAttackMonitor5" when scene 5 is loaded. The Reload load type is then recorded, and
		// the same scene index is loaded again.
		PlayerPrefsScript.SetLoadType(DungeonLoadType.Reload);

		Application.LoadLevel(Application.loadedLevel);
	}
	
	// New Game
	public virtual void NewGame()
	{
		// Bring in selection confirmation
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			// A stored SaveLevel above -1 asks first whether to clear the existing save. Otherwise
			// the flow goes straight to choosing a difficulty. ClearSaves writes -1, which leads
			// to the second path.
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// Only confirm if a save is found
			if(PlayerPrefs.GetInt("SaveLevel") > -1)
				panelManager.BringIn("Confirm Clear Panel");
			else
				panelManager.BringIn("Confirm Difficulty Panel");
		}
	}
	
	// Start new game
	public virtual void StartNewGame()
	{		
		// Bring in loading
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Loading Panel");			
			
			// Flush everything, then load from level 1
			ClearSaves();
			// ClearSaves has just set SaveLevel to -1, and the line below replaces it with 0 for
			// the new run.
			Debug.Log("Cleared Saves, now loading level 1");
			
			// Set save levels
			PlayerPrefs.SetInt("SaveLevel", 0);
			
			// Set player prefs
			PlayerPrefsScript.SetLoadType(DungeonLoadType.Initial);

			// The entry scene is index 1, or 2 on Android devices whose model string lacks the
			// excluded name. WhichLevelToLoad then maps that number to the final index.
			int entryLevelIndex = 1;
			
			if(Application.platform == RuntimePlatform.Android && !(SystemInfo.deviceModel.Contains("OUYA")))
				entryLevelIndex += 1; // Skip over the external purchase level
			
			int level = WhichLevelToLoad(entryLevelIndex);
			// The FirstAttackMonitor flag is keyed by the final scene index, so it matches the key
			// RestartFromBeginningOfLevel builds from Application.loadedLevel.
			PlayerPrefs.SetInt("FirstAttackMonitor" + level, 1);
			
			// When PlayerPrefsScript.bStreamFromWeb is set, the load waits in
			// LoadLevelWhenStreamed until the scene data is available. Otherwise the scene loads
			// at once.
			if(PlayerPrefsScript.bStreamFromWeb)
				StartCoroutine(LoadLevelWhenStreamed(level));
			else
				Application.LoadLevel(level);
		}
	}
	
	// Waits a frame at a time, so the level can stream in, then loads it.
	public virtual IEnumerator LoadLevelWhenStreamed(int level)
	{
		// Polls once per frame and only calls LoadLevel after Application.CanStreamedLevelBeLoaded
		// reports the level ready.
		while(!Application.CanStreamedLevelBeLoaded(level))
			yield return null;
		Application.LoadLevel(level);
	}
	
	// Continue
	public virtual void ContinueGame()
	{
		Debug.Log("ContinueGame: Checking for save games");
		// Get Info
		int lastLevel = PlayerPrefs.GetInt("SaveLevel");
		// Both button labels show the same SaveLevel value and differ only in the stored date
		// string.
		int userLevel = 2;
		string userDateTime = PlayerPrefs.GetString("userSaveDate");
		int autoLevel = 1;
		string autoDateTime = PlayerPrefs.GetString("autoSaveDate");
		
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Confirm Which To Load Panel");
		}
		
		// Turn off buttons if there are no saves
		Transform autoTran = obj.transform.Find("MainMenu/Confirm Which To Load Panel/Save_Auto");
		UIButton autoBtn = autoTran.GetComponent(typeof(UIButton)) as UIButton;		
		
		Transform userTran = obj.transform.Find("MainMenu/Confirm Which To Load Panel/Save_User");
		UIButton userBtn = userTran.GetComponent(typeof(UIButton)) as UIButton;

		autoBtn.Text = "[#4A2609]Auto Save: " + "Level " + lastLevel + " " + autoDateTime;
		userBtn.Text = "[#4A2609]User Save: " + "Level " + lastLevel + " " + userDateTime;
		
			// A save slot's button is hidden when its ES2 file does not exist, so the panel only
			// offers saves that exist.
			if(!ES2.Exists("AutoEasySave.txt"))
				autoBtn.Hide(true);
			if(!ES2.Exists("UserEasySave.txt"))
				userBtn.Hide(true);
	}
	
	// Challenge Maps
	public virtual void LoadChallengeMaps()
	{
		// Bring in panel
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// Only shows the Challenge Map Panel; the map selection itself happens elsewhere.
			panelManager.BringIn("Challenge Map Panel");
		}
	}
	
	// Load Auto Save
	public virtual void LoadAutoSave()
	{
		// Bring in loading
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Loading Panel");
		}
			
		// Load from level next to last save level
		int level = PlayerPrefs.GetInt("SaveLevel");
		
		// Skip over the external purchase level on Android
		if(Application.platform == RuntimePlatform.Android && !(SystemInfo.deviceModel.Contains("OUYA")))
			level++;
		
		// The Android offset is added before WhichLevelToLoad. For example, a SaveLevel of 3 on an
		// affected Android device becomes 4, and 4 is then passed in.
		level = WhichLevelToLoad(level);
		
		// Set player prefs
		PlayerPrefsScript.SetLoadType(DungeonLoadType.LoadAutoSave);
		
		if(PlayerPrefsScript.bStreamFromWeb)
			StartCoroutine(LoadLevelWhenStreamed(level));
		else
			Application.LoadLevel(level);
	}
	
	// Load User Save
	public virtual void LoadUserSave()
	{
		// Bring in loading
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Loading Panel");
		}
				
		// Load from next level
		int level = PlayerPrefs.GetInt("SaveLevel");
		
		// Here the Android offset is applied after WhichLevelToLoad, directly in the LoadLevel
		// call. This method always loads at once and does not use LoadLevelWhenStreamed.
		level = WhichLevelToLoad(level);
		
		PlayerPrefsScript.SetLoadType(DungeonLoadType.LoadGame);
		Debug.Log ("Loading User Save: " + level);
		// Skip over the external purchase level on Android
		if(Application.platform == RuntimePlatform.Android && !(SystemInfo.deviceModel.Contains("OUYA")))
		{
			// Adds one to skip the extra scene on Android devices whose model string lacks the
			// excluded name, the same test used in StartNewGame and LoadAutoSave.
			Application.LoadLevel(level+1);
		}
		else
		{
			// We didn't stream from web, so just load the level
			Application.LoadLevel(level);
		}
	}
	
	// Confirm Difficulty
	public virtual void ConfirmDifficulty()
	{
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// Brings in the same difficulty panel that NewGame shows when there is no save to
			// confirm clearing.
			panelManager.BringIn("Confirm Difficulty Panel");
		}
	}
	
	// Easy Difficulty
	public virtual void SetEasyDifficulty()
	{
		// Each Set*Difficulty method stores its value (0, 1, 2 or 3) in the static and under
		// "iDifficulty" before StartNewGame, so the new run reads the chosen difficulty.
		PlayerPrefsScript.difficulty = 0;
		UnityEngine.PlayerPrefs.SetInt("iDifficulty", 0);
		StartNewGame();
	}
	
	// Medium Difficulty
	public virtual void SetMediumDifficulty()
	{
		PlayerPrefsScript.difficulty = 1;
		UnityEngine.PlayerPrefs.SetInt("iDifficulty", 1);
		StartNewGame();
	}
	
	// Hard Difficulty
	public virtual void SetHardDifficulty()
	{
		PlayerPrefsScript.difficulty = 2;
		UnityEngine.PlayerPrefs.SetInt("iDifficulty", 2);
		StartNewGame();
	}
	
	// Stupid Hard Difficulty
	public virtual void SetStupidHardDifficulty()
	{
		PlayerPrefsScript.difficulty = 3;
		UnityEngine.PlayerPrefs.SetInt("iDifficulty", 3);
		StartNewGame();
	}
	
	// Quit to main
	public virtual void QuitToMain()
	{		
		// Bring in loading
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelManager.BringIn("Quitting Panel");

		}
		
		// The static flag and the "QuitToMain" key are both set before the scene change. The main
		// menu scene can then tell it was reached from inside a game.
		MainMenuDriver.bLoadingFromInGame = true;

		// Save game
		Debug.Log("Saving Game...");
		// The game is saved before leaving; SaveGame is called with false.
		gDM.SaveGame(false);
		
		Debug.Log("Quitting to Main...");
		
		// Load Main Menu 
		// Note: set a flag since we are in the last level
		// so the MainMenu Driver
		UnityEngine.PlayerPrefs.SetInt("QuitToMain", 1);
		PlayerPrefsScript.bQuitToMain = true;
		// Loads the final scene in the build list, index levelCount - 1. For example, with 12
		// scenes it loads index 11.
		Application.LoadLevel((Application.levelCount - 1));
	}
	
	// Quit game
	public virtual void QuitGame()
	{
		Application.Quit();
	}
	
	// Pause Game
	public virtual void PauseGame()
	{
		Debug.Log("Pausing Game");
		// The pause flag is set before the GUI pause coroutine starts. ResumeGame clears it again.
		gDM.gPauseGame = true;
		StartCoroutine(gGUI.PauseGame());
	}
	
	// Resume Game
	public virtual void ResumeGame()
	{
		gDM.gPauseGame = false;
		gGUI.ResumeGame(true);
		// Also resumes iTween animations after the GUI resume.
		iTween.Resume();
	}
	
	// Save Game
	public virtual void SaveGame()
	{
		// Saves, unpauses and resumes in that order, then shows a confirmation notification.
		gDM.SaveGame(false);
		gDM.gPauseGame = false;
		gGUI.ResumeGame(true);
		
		gGUI.RegularNotification("Your progress has been saved.", true);
	}
	
	// Flush Saves
	public virtual void FlushSaves()
	{
		GameObject obj = GameObject.Find("EZ GUI");
		if(obj)
		{
			Transform t = obj.transform.Find("MainMenu");
			UIPanelManager panelManager = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// The save happens inside FlushSaves2 and is delayed one frame by its yield. Its float
			// argument is not read.
			StartCoroutine(FlushSaves2(1));
		}
	}
	
	public virtual IEnumerator FlushSaves2(float amount){
	    yield return null;
		Debug.Log("Saving Game...");
		gDM.SaveGame(false);
	}
	
	// Help
	public virtual void HelpPanel()
	{
		Debug.Log("Loading Help Panel");
		GameObject tempGO = GameObject.Find("EZ GUI");
		if(tempGO)
		{
			Transform t = tempGO.transform.Find("MainMenu");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			
			// Close the pause panel
			panelClass.Dismiss();
			
			// Open which help panel level
			Debug.Log("Loading Help.");

			Transform helpT = tempGO.transform.Find("Help Panel Manager");
			UIPanelManager panelHelpClass = helpT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelHelpClass.BringIn("Help Panel");
		}
	}
	
	// Open Help Panel
	public virtual void OpenHelpPanel()
	{
		Debug.Log("Opening Help Panel");

		GameObject tempGO = GameObject.Find("EZ GUI");
		if(tempGO)
		{
			Transform t = tempGO.transform.Find("MainMenu");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			
			// Close the pause panel
			panelClass.Dismiss();
			
			// Open which help panel level
			

			Transform helpT = tempGO.transform.Find("Help Panel Manager");
			UIPanelManager panelHelpClass = helpT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			// OpenHelpPanel opens "HelpScreen1" and activates the "Help Buttons" children, while
			// HelpPanel opens "Help Panel" without them.
			panelHelpClass.BringIn("HelpScreen1");
			
			Transform helpButtonsTran = helpT.Find("Help Buttons");
			helpButtonsTran.gameObject.SetActiveRecursively(true);
		}
	}
	
	// Close Help Panel
	public virtual void CloseHelpPanel()
	{
		Debug.Log("Closing Help Panel");
		GameObject tempGO = GameObject.Find("EZ GUI");
		if(tempGO)
		{
			// Close the help panel			
			Debug.Log("Loading Main.");

			Transform helpT = tempGO.transform.Find("Help Panel Manager");
			UIPanelManager panelHelpClass = helpT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelHelpClass.Dismiss();
			
			Transform helpButtonsTran = helpT.Find("Help Buttons");
			// Deactivating the Help Buttons mirrors OpenHelpPanel, after which the pause panel is
			// brought back in.
			helpButtonsTran.gameObject.SetActiveRecursively(false);
			
			Transform t = tempGO.transform.Find("MainMenu");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			
			// Bring the pause panel back in
			panelClass.BringIn("Pause Panel");
		}
	}
	
	// Ability Panel
	public virtual void AbilityPanel()
	{
		// Only requires the player's turn. It hides the main HUD and then opens the ability wheel.
		if(gDM && gDM.bPlayerTurn)
		{
			gGUI.SetMainHUD(false, false, false);
			gGUI.AbilityWheel();
		}
	}
	
	
	// Close Notification
	public virtual void CloseNotification()
	{
		gGUI.CloseNotification();
	}
	
	// Close Turn Players Are Done Panel
	public virtual void CloseYourTurn()
	{
		// The pause flag is cleared before the GUI closes the panel.
		gDM.gPauseGame = false;
		gGUI.CloseYourTurn();
	}
	
	
	// Next Event In Level
	public virtual void NextEvent()
	{
		gGUI.NextEvent();
	}
	
	
	// CLEAR SAVES
	public virtual void ClearSaves()
	{
		// The two first-time flags are reset so those one-off events can fire again in a new run.
		Debug.Log("Clearing Saves...");
		PlayerPrefsScript.SetBool("bFirstTimeLeveledUp", false);
		PlayerPrefsScript.SetBool("bFirstTimeDying", false);
		
		// Only clear if the player is currently in a level
		int level = PlayerPrefs.GetInt("SaveLevel");
		// We use a player pref for quit to main so we know the -1 was from the InGame menu and not from game over
		PlayerPrefs.SetInt("SaveLevel", -1);
		// SaveLevel was read above, before it was overwritten with -1, so the old level number is
		// still known here. The level file is only deleted for levels above 0; for example, level
		// 3 removes "DTSQ_3.txt".
		if(level > 0)
			ES2.Delete("DTSQ_" + level + ".txt");
	}
	
	// Toggle God Mode
	public virtual void ToggleGodMode()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			// Buttons
			Transform btnTran = tempObj.transform.Find("MainMenu/Dev Panel/God Mode");
			UIStateToggleBtn btn = btnTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;
			
			int temp = btn.StateNum;
			
			// State 1 turns god mode on for the current DungeonMaster, if any, and stores the
			// setting. Any other state turns it off the same way.
			if(temp == 1)
			{
				if(gDM) gDM.GodMode(true);
				PlayerPrefsScript.bGodMode = true;
				PlayerPrefsScript.SetBool("bGodMode", true);
			}
			else
			{
				if(gDM) gDM.GodMode(false);
				PlayerPrefsScript.bGodMode = false;
				PlayerPrefsScript.SetBool("bGodMode", false);
			}
		}
	}
	
	
	// Drink potion callback
	public virtual void DrinkPotion()
	{
		// DrinkPotion and DismissPotionPanel both go through gDM.myGUI and need a DungeonMaster.
		gDM.myGUI.DrinkPotion();
	}
	
	// Dismiss Potion panel
	public virtual void DismissPotionPanel()
	{
		gDM.myGUI.DismissPotionPanel();
	}
	
	// Launch Game Center
	public virtual void LoadGameCenter()
	{
		Debug.Log("Trying to show achievements");
		// Shows the achievements view through GameCenterBinding.
		GameCenterBinding.showAchievements();
	}
	
	public virtual void ToggleAutoSave()
	{
		// Get Info
		GameObject tempObj = GameObject.Find("EZ GUI");
		Transform btnTran = tempObj.transform.Find("MainMenu/Options Panel/AutoSave Parent/AutoSave");
		UIStateToggleBtn btn = btnTran.GetComponent(typeof(UIStateToggleBtn)) as UIStateToggleBtn;

		// Any state of 1 or higher counts as on. The toggle is then set explicitly to "On" or
		// "Off" so its display matches the stored bool.
		Debug.Log("Setting autoSave to: " + btn.StateNum);
		// Save -- bug with ES2 saving bools
		if(btn.StateNum >= 1)
		{
			PlayerPrefsScript.SetBool("AutoSave", true);
			btn.SetToggleState("On");
		}
		else
		{
			PlayerPrefsScript.SetBool("AutoSave", false);
			btn.SetToggleState("Off");
		}		
	}
	
	// Right arrow
	public virtual void LoadFoundPotions()
	{
		// Recall potion panel, with found
		gDM.myGUI.PopulatePotions(false);
	}
	
	// Left arrow
	public virtual void LoadPurchasedPotions()
	{
		// Recall potion panel, with purchased
		gDM.myGUI.PopulatePotions(true);
	}	
	
	// Load Level Select Menu
	public virtual void LoadLevelSelect()
	{	
		GameObject tempObj = GameObject.Find("EZ GUI");
		if(tempObj)
		{
			Debug.Log("Loading Level Select...");
			Transform tempT = tempObj.transform.Find("MainMenu");
			UIPanelManager panelClass = tempT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelClass.BringIn("Level Select Panel");
			// The panel is brought in first, and the list is filled by a coroutine that waits
			// before touching it.
			StartCoroutine(LoadLevelSelect2());
		}
	}
	
	// Sometimes loading doesn't happen correctly, so wait until new panel comes in
	public virtual IEnumerator LoadLevelSelect2()
	{
		// Waits one frame and then a further 0.1 seconds so the Level Select Panel is present
		// before its list is looked up.
		yield return null;
		
		Debug.Log("LoadLevelSelect2...");
		GameObject ezGUI = GameObject.Find("EZ GUI");
		UIScrollList scrollList = null;
		
		if(ezGUI)
		{
			yield return new WaitForSeconds(0.1f);
			
			Debug.Log("Loading Level Select 2...");
			
			Transform tempT = ezGUI.transform.Find("MainMenu/Level Select Panel/LevelSelect List");
			scrollList = tempT.GetComponent(typeof(UIScrollList)) as UIScrollList;
			// The list is cleared before refilling, so repeated openings do not pile up duplicate
			// entries.
			scrollList.ClearList(true);
			
			// Find number of levels the player has access too
			int lastLevelPassed = PlayerPrefs.GetInt("LastLevelUnlocked");
			// A LastLevelUnlocked of 0 falls back to SaveLevel when it is positive, and otherwise
			// to 1. For example, 0 with a SaveLevel of 4 yields 4 entries.
			if(lastLevelPassed == 0)
			{
				if(PlayerPrefs.GetInt("SaveLevel") > 0)
					lastLevelPassed = PlayerPrefs.GetInt("SaveLevel");
				else
					lastLevelPassed = 1;
			}
			// Get the contain prefabs we put in on load
			Debug.Log("Select Level, LastLevelPassed: " + lastLevelPassed);
			Transform tempT2 = ezGUI.transform.Find("MainMenu/Level Select Panel/Reset LevelSelect List");
			LevelSelectResetScript levelSelectScript = tempT2.GetComponent(typeof(LevelSelectResetScript)) as LevelSelectResetScript;
			UIListItemContainer[] itemContainers = levelSelectScript.itemContainers;
			
			// Entry i comes from itemContainers[i], so the prefab array must hold at least
			// lastLevelPassed containers.
			for(int i = 0; i < lastLevelPassed; i++)
			{
				Debug.Log("Select Level, Adding" + i);
				// Create the item
				scrollList.CreateItem(itemContainers[i].gameObject);
			}
			
			Debug.Log("Select Level, Build Array");
			
		}		
		
		// Scrolls to the top, item 0, with no animation time.
		scrollList.ScrollToItem(0, 0.0f);	
	}
	
	// Go to Next Level In List
	public virtual void NextLevelSelect()
	{
		GameObject scrollListGO = GameObject.Find("LevelSelect List");
		UIScrollList scrollList = scrollListGO.GetComponent(typeof(UIScrollList)) as UIScrollList;
		
		// The current item is ScrollPosition times Count, made whole and capped at Count - 1. For
		// example, a position of 0.4 with 5 items gives item 2, so the next item is 3.
		float a = scrollList.ScrollPosition * scrollList.Count;
		int temp = Mathf.Min(UnityBuiltins.parseInt(a), scrollList.Count - 1);
		int index = temp + 1;
		// Moving past the last item wraps to the first. With 5 items, a position of 1.0 gives 5,
		// capped to 4, and the next index of 5 becomes 0.
		if(index == scrollList.Count)
			index = 0;
		
		// Scroll to correct position
		if(scrollList)
			scrollList.ScrollToItem(index, 1.0f);
	}
	
	// Go to Previous Level In List
	public virtual void PrevLevelSelect()
	{
		GameObject scrollListGO = GameObject.Find("LevelSelect List");
		UIScrollList scrollList = scrollListGO.GetComponent(typeof(UIScrollList)) as UIScrollList;
		
		float a = scrollList.ScrollPosition * scrollList.Count;
		int temp = Mathf.Min(UnityBuiltins.parseInt(a), scrollList.Count - 1);
		int index = temp - 1;
		// Stepping back from item 0 wraps to the last item. With 5 items, -1 becomes 4.
		if(index == -1)
			index = scrollList.Count - 1;
		
		// Scroll to correct position
		if(scrollList)
			scrollList.ScrollToItem(index, 1.0f);
	}
	
	// Load level from level select
	public virtual void LevelSelectLevel()
	{
		GameObject scrollListGO = GameObject.Find("LevelSelect List");
		UIScrollList scrollList = scrollListGO.GetComponent(typeof(UIScrollList)) as UIScrollList;
		
		float a = scrollList.ScrollPosition * scrollList.Count;
		// The current item is computed the same way as in NextLevelSelect and PrevLevelSelect.
		int temp = Mathf.Min(UnityBuiltins.parseInt(a), scrollList.Count - 1);
		
		GameObject ezGUI = GameObject.Find("EZ GUI");
		if(ezGUI)
		{
			Transform t = ezGUI.transform.Find("MainMenu");
			UIPanelManager panelClass = t.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
			panelClass.BringIn("Loading Panel");
		}
			
		// reset script handles the names of the buttons starting at 0, so add 1
		int level = temp + 1;
		
		// Skip over the external purchase level on Android
		if(Application.platform == RuntimePlatform.Android && !(SystemInfo.deviceModel.Contains("OUYA")))
			level++;
		
		// The list index is turned into a level number by adding 1, plus 1 more on affected
		// Android devices. For example, item 0 becomes level 1, or 2 on those devices.
		level = WhichLevelToLoad(level);
		
		// Wait for level to stream in before loading
		if(PlayerPrefsScript.bStreamFromWeb)
			StartCoroutine(LoadLevelWhenStreamed(level));
		else
			Application.LoadLevel(level);
	}

	// Facebook Jalronia
	public virtual void FacebookJalronia()
	{
		// Save full screen preference
		if(Screen.fullScreen)
		{
			// Fullscreen is left before the external page opens, and bWasFullScreen records that
			// it had been on. Windowed players skip both steps.
			Screen.fullScreen = false;
			PlayerPrefsScript.bWasFullScreen = true;
		}
		
		Application.OpenURL("https://www.facebook.com/ExamplePublisherGames");
	}
	
	// Facebook
	public virtual void FacebookDM()
	{
		// Save full screen preference
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
			PlayerPrefsScript.bWasFullScreen = true;
		}
		
		Application.OpenURL("https://www.facebook.com/ExampleStudioGames");
	}
	
	// Twitter Jalronia
	public virtual void TwitterJalronia()
	{
		// Save full screen preference
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
			PlayerPrefsScript.bWasFullScreen = true;
		}
		
		Application.OpenURL("https://twitter.com/#!/ExamplePublisher");
	}
	
	// Twitter
	public virtual void TwitterDM()
	{
		// Save full screen preference
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
			PlayerPrefsScript.bWasFullScreen = true;
		}
		
		Application.OpenURL("https://twitter.com/#!/ExampleStudio");
	}
	
	// Load Next Game Level
	public virtual int WhichLevelToLoad(int levelNum)
	{	
		// As the switch stands, no case sets bStreamingWeb to true, so levelNum comes back
		// unchanged. The Android case only logs device details.
		bool bStreamingWeb = false;
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
				break;
			case RuntimePlatform.OSXPlayer:
				break;
			case RuntimePlatform.WindowsWebPlayer:
				bStreamingWeb = false;
				break;
			case RuntimePlatform.OSXWebPlayer:
				bStreamingWeb = false;
				break;
			case RuntimePlatform.WindowsEditor:
				break;
			case RuntimePlatform.OSXEditor:
				break;
			case RuntimePlatform.Android:
				Debug.Log("SystemInfo: " + SystemInfo.deviceModel);
				Debug.Log("SystemInfo Processor: " + SystemInfo.processorType + ", " + SystemInfo.processorCount);
				Debug.Log("SystemInfo Memory: " + SystemInfo.systemMemorySize + ", " + SystemInfo.graphicsMemorySize);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
		}
		
		if(bStreamingWeb)
		{
			// When the flag is set, the level is offset by PlayerPrefsScript.numLevels. For
			// example, level 2 with 10 levels gives 12.
			return levelNum + PlayerPrefsScript.numLevels;
		}
		
		return levelNum;	// We're not streaming from the web, so just send the default level number
	}
	
	public virtual void TapJoy()
	{
	}
}
