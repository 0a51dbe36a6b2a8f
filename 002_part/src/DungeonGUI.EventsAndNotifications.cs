/*
 * Turns player input into game actions and passes event-sequence and notification calls to the
 * dungeon screen's UI. HandleInputCheck maps a logical action name to a named Input Manager
 * button, or to a raw joystick key code that depends on the controller type and on whether the
 * game runs on macOS. Mouse and cursor selections are raycast or rounded onto the board, and the
 * first object that accepts the selection gets it, followed by a feedback sound. Events are queued
 * through gDM, and BeginEventQueued stops or ends the running sequence before it replaces
 * gEventSequence. Notifications, turn prompts, end-of-level stats and help pointers are shown by
 * forwarding to panel fields held on this class.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class DungeonGUI : MonoBehaviour {

	/// <summary>
	/// Returns true when the action named by inputToCheck fires this frame. A name that no case
	/// handles falls through the switch and returns false. bGetKeyOrKeyDown only matters for
	/// "Fire1" on the raw joystick paths, where true accepts a held button (GetKey) instead of only
	/// a fresh press.
	/// </summary>
	public virtual bool HandleInputCheck (string inputToCheck, bool bGetKeyOrKeyDown)
	{			
		// The local flag is true when gDM.bConsoleControls is false or the controller is OUYA. In
		// that case each case reads the named Input Manager button; otherwise it reads raw
		// Joystick1 key codes chosen by controller type.
		bool bConsoleControls = false;
		if(gDM.bConsoleControls == false || gDM.controllerType == ControllerTypes.OUYA)
			bConsoleControls = true;
				
		switch(inputToCheck)
		{
			case "Inventory":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Inventory"))
						return true;
				}
				else if(gDM.controllerType == ControllerTypes.Sony)
				{
					// Sony pads use different raw button numbers on the macOS player, editor and
					// web player than on other platforms, so every Sony branch checks the platform
					// first.
					if (Application.platform == RuntimePlatform.OSXPlayer || 
						Application.platform == RuntimePlatform.OSXEditor || 
						Application.platform == RuntimePlatform.OSXWebPlayer)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button12))
							return true;
					}
					else if(Input.GetKeyDown(KeyCode.Joystick1Button0))
							return true;
				}
				else if(gDM.controllerType == ControllerTypes.NVIDIA)
				{
					if(Input.GetKeyDown(KeyCode.Joystick1Button3))
						return true;
				}
				// On the raw path, a controller type other than Sony or NVIDIA matches nothing and
				// reaches this break, so the method returns false.
				break;
			case "Change Ability":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Change Ability"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button8))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button4))
								return true;	
						}							
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						// The NVIDIA change-ability input is an axis, so prevNvidia13Axis builds a
						// key-down edge by hand. The action fires once when the axis passes 0.5
						// and is rearmed only after the axis drops below 0.1; between those values
						// the flag is left as it is. The edge is only tracked on frames when this
						// case is polled.
						if(prevNvidia13Axis == false &&
							Input.GetAxisRaw("Joystick Axis 13") > 0.5)
						{
							//a hack around not properly mapping raw keys / axes in the OUYA input manager for now
							prevNvidia13Axis = true;
							return true;
						}
						else if(Input.GetAxisRaw("Joystick Axis 13") < 0.1)
							prevNvidia13Axis = false;
					}
				}
			break;
			case "Change Players":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Change Players"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button15))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button3))
								return true;
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button2))
							return true;
					}
				}
				break;
			case "Rotate Left":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Rotate Left"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button10))
								return true;	
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button6))
								return true;
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button4))
							return true;
					}
				}
				break;
			case "Rotate Right":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Rotate Right"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button11))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button7))
								return true;
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button5))
							return true;
					}
				}
				break;
			case "Reset Camera":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("Reset Camera"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button1))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button10))
								return true;	
						}
					}	
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button8))
							return true;
					}
				}
				break;
			case "Fire1":
				if(bConsoleControls)
				{
					// On the Input Manager path Fire1 always uses GetButtonDown, so
					// bGetKeyOrKeyDown has no effect here.
					if(Input.GetButtonDown("Fire1"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
						Application.platform == RuntimePlatform.OSXEditor || 
						Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(bGetKeyOrKeyDown)
							{
								if(Input.GetKey(KeyCode.Joystick1Button14))
									return true;
							}
							else if(Input.GetKeyDown(KeyCode.Joystick1Button14))
									return true;								
						}
						else 
						{
							if(bGetKeyOrKeyDown)
							{
								if(Input.GetKey(KeyCode.Joystick1Button2))
									return true;
							}
							else if(Input.GetKeyDown(KeyCode.Joystick1Button2))
									return true;
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(bGetKeyOrKeyDown)
						{
							if(Input.GetKey(KeyCode.Joystick1Button0))
								return true;
						}
						else if(Input.GetKeyDown(KeyCode.Joystick1Button0))
								return true;
					}
				}
				break;
			case "End Turn":
				if(bConsoleControls)
				{
					if(Input.GetButtonDown("End Turn"))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button13))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button1))
								return true;
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button1))
							return true;
					}
					
				}
				break;
			case "Pause":
				if(bConsoleControls)
				{
					// Pause on the Input Manager path reads the Escape key directly instead of a
					// named button.
					if(Input.GetKeyDown(KeyCode.Escape))
						return true;
				}
				else
				{
					if(gDM.controllerType == ControllerTypes.Sony)
					{
						if (Application.platform == RuntimePlatform.OSXPlayer || 
							Application.platform == RuntimePlatform.OSXEditor || 
							Application.platform == RuntimePlatform.OSXWebPlayer)
						{
							// Either of two Sony buttons counts as pause, and the pair differs
							// between macOS and other platforms.
							if(Input.GetKeyDown(KeyCode.Joystick1Button3) || 
							   Input.GetKeyDown(KeyCode.Joystick1Button0))
								return true;
						}
						else
						{
							if(Input.GetKeyDown(KeyCode.Joystick1Button8) || 
							   Input.GetKeyDown(KeyCode.Joystick1Button9))
								return true;	
						}
					}
					else if(gDM.controllerType == ControllerTypes.NVIDIA)
					{
						if(Input.GetKeyDown(KeyCode.Joystick1Button10))
							return true;
					}
				}
				break;
		}
		return false;
	}
	
	//This function is called whenever a cursor event is captured and should be handled properly.
	public virtual void HandleCursorSelect()
	{
		// While the "your turn" prompt is open, a select only dismisses that prompt and no tile is
		// selected.
		if(bYourTurnActive)
			CloseYourTurn();
		else if(!InputBlocked() && !bGameOver &&  gDM.bPlayerTurn )
		{
			Vector3 wantedPosition = gDM.GetCursorPosition();
			// The cursor's world position becomes board coordinates at 10 world units per tile:
			// the first component is round(-z/10) and the second is round(x/10). For example, a
			// cursor at x=25, z=-34 gives (3, 2), because Mathf.Round sends 2.5 to the even value
			// 2.
			TileInfo tHighlightedTile = gDM.GetTileInfoAtPosition(new Vector2(Mathf.Round(-wantedPosition.z/10.0f), Mathf.Round(wantedPosition.x/10.0f)));
			if(tHighlightedTile)
				tHighlightedTile.OnObjectSelected(true);
		}	
	}

	//This function is called whenever a mouse button event is captured and should be handled properly.
	public virtual void HandleMouseSelect()
	{	
		if(!InputBlocked() && !bGameOver &&  gDM.bPlayerTurn )
		{
			Vector3 position = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay(position);//Creates a ray from the camera to the position of the touch on the screen, to determine position on board it has touched.
			// RaycastAll returns hits in no set order, so the next line sorts them nearest first
			// with CompareHits, and the closest object that accepts the selection wins.
			RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 1000);
			Array.Sort(hits , CompareHits);
			bool bInvalidClick = true;
			// Counts hits on anything not named "FogSphere". A miss is only reported when
			// something other than fog was under the mouse.
			int ignoreFogCount = 0;
			for(int i = 0; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				string hitName = hit.collider.gameObject.name;
				if(hitName != "FogSphere")
					ignoreFogCount++;
				ObjectInfo tHit = hit.transform.GetComponent(typeof(ObjectInfo)) as ObjectInfo;	
				DestructableInfo tDestructable = hit.transform.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
				// On each hit, a destructible gets the exact hit point and is tried before the
				// ObjectInfo. The first component that accepts the click ends the loop.
				if(tDestructable && tDestructable.OnObjectSelectedAtPosition(hit.point))
				{
					bInvalidClick = false;
					break;
				}
				if(tHit && tHit.OnObjectSelected(true))
				{
					bInvalidClick = false;
					break;
				}
			}
			// A click that hit at least one non-fog collider but found no taker plays the error
			// sound. A click that hit nothing, or only fog, makes no sound.
			if(bInvalidClick && ignoreFogCount != 0)
				gDM.PlayErrorSound();
			else if(!bInvalidClick)
			{
				// After a successful selection, a truthy gDM.GetgOther() picks the target sound;
				// otherwise the plain selection sound plays.
				if(gDM.GetgOther())
					gDM.PlaySelectTargetSound();					
				else
					gDM.PlaySelectionSound();
			}
		}	
	}

	//Check if any of our UI elements has been hit by the mouse or touch - return true or false accordingly.
	public virtual bool CheckForUIHits()
	{
		// With gDM.bConsoleControls set, the UI is only tested while the left mouse button is
		// held. Without it, the mouse position is tested on every call.
		if(gDM.bConsoleControls == true && !Input.GetMouseButton(0))
			return false;
		
		Vector3 v3Pos;
		v3Pos = new Vector3( 0, 0, 0);
		v3Pos = Input.mousePosition;

		Ray ray = UICamera.ScreenPointToRay( v3Pos );
		// The UI raycast goes from UICamera, limited to the layers in this mask, up to 1000 units.
		int nLayerMask = 12288;

		bool bResult = Physics.Raycast( ray, 1000f, nLayerMask );

		return bResult; // if true then hit, else not hit
	}

	//Compare Raycast hits to make sure we get the closest one.
	public virtual int CompareHits(RaycastHit x, RaycastHit y)
	{
		// Sorts in ascending distance: the result is negative when x is nearer than y, so index 0
		// holds the closest hit.
		return x.distance.CompareTo(y.distance);
	}
	
	//Called to start an event as soon as there is room in event queue
	public virtual void BeginEvent(GameObject eventObject)
	{
		// Queues a call to BeginEventQueued on this object with eventObject as its argument; the
		// sequence only starts when gDM dequeues that entry.
		gDM.AddEventToQueue(gameObject, "BeginEventQueued", eventObject);
	}
	
	//Called to start an event immediately and break out of current event sequence if it exists
	public virtual void BeginEventImmediately(GameObject eventObject)
	{
		// Puts the same BeginEventQueued call at the head of gDM's queue, so it runs before any
		// event already waiting.
		gDM.AddEventToFrontOfQueue(gameObject, "BeginEventQueued", eventObject);
	}

	//Called when an event has been dequeued and is ready to start
	public virtual void BeginEventQueued(GameObject eventObject)
	{
		// If the running sequence is on a NEXT_EVENTSEQUENCE misc step, it is only flagged as not
		// running. Any other running sequence gets EndEvent before it is replaced.
		if(gEventSequence && gEventSequence.EventRunning() && 
			gEventSequence.thisSequence.sequenceType == SEQUENCE_TYPES.MISC_ACTION && 
			gEventSequence.thisSequence.miscSequence.miscAction == MISC_ACTIONS.NEXT_EVENTSEQUENCE)		
			gEventSequence.SetEventRunning(false); 
		else if(gEventSequence && gEventSequence.EventRunning())
			gEventSequence.EndEvent();
		
		// The EventSequence found on eventObject becomes the current sequence, and that sequence
		// is handed eventObject to start.
		gEventSequence = eventObject.GetComponent(typeof(EventSequence)) as EventSequence;
		gEventSequence.BeginEvent(eventObject);
	}
	
	
	//Next event triggered outside normal Next Event button. 
	public virtual void NextEvent()
	{
		// Skipping is refused while the current step is a camera fade in or fade out, so the fade
		// is not cut short. Any other step advances with NextEvent(true, false).
		if(gEventSequence && gEventSequence.EventRunning() && 
			gEventSequence.thisSequence.sequenceType == SEQUENCE_TYPES.CAMERA_ACTION &&
			(gEventSequence.thisSequence.cameraSequence.cameraAction == CAMERA_ACTIONS.CAMERA_FADE_IN ||
			gEventSequence.thisSequence.cameraSequence.cameraAction == CAMERA_ACTIONS.CAMERA_FADE_OUT))
		{
			Debug.Log("Not skipping - fading");
			return;
		}
		
		gEventSequence.NextEvent(true, false);
	}
	
	//Called when there is text or image to be displayed as part of an event and isn't flagged as skippable	
	public virtual void RegularNotification(string displayText, bool pauseGame)
	{
		// This two-argument form passes advanceEvent as false.
		RegularNotification(displayText, pauseGame, false);
	}
	
	//Called when there is text or image to be displayed as part of an event and isn't flagged as skippable	
	public virtual void RegularNotification(string displayText, bool pauseGame, bool advanceEvent)
	{
		gEvtController.RegularNotification(displayText, pauseGame, advanceEvent);
	}
	
	//Called when there is text and at least one image to be displayed as part of an event	
	public virtual void AdjustableNotification(  bool pauseGame, Vector2 position, Vector2 dimensions,  string displayText,  GameObject imageToDisplay, SpriteText.Alignment_Type alignment)
	{
		gEvtController.AdjustableNotification(pauseGame, position, dimensions, displayText, imageToDisplay, alignment);
	}
	
	//Called when an text, image, or adjustable notification is dismissed and held as part of an event sequence.
	public virtual void CloseNotification()
	{
		// On game over, every level before the last build index closes the notification and
		// restarts from the auto-save. On the last level the notification stays open and only a
		// log line is written. With levelCount 10, levels 0 to 8 restart and level 9 logs.
		if(gDM.bGameOver)
		{
			if(Application.loadedLevel < (Application.levelCount - 1))
			{
				gEvtController.CloseNotification();
				RestartFromAutoSave();
				
			}
			else
				Debug.Log("Game defeated!");
		}
		else
		{
			// Outside game over, closing a notification also clears gDM.gPauseGame.
			gDM.gPauseGame = false;
			gEvtController.CloseNotification();
		}
	}
	
	public virtual void RestartFromAutoSave()
	{
		// The pause-menu panel swap and the HUD hiding only happen when ezGUI is set. The reload
		// below runs either way.
		if(ezGUI)
		{
			gPauseMenu.DismissImmediate();
			gPauseMenu.BringIn("Restart Panel");
			SetMainHUD(false, false, false);
		}
		
		// The auto-save load type is stored before LoadLevel, so it is in place when the same
		// scene loads again.
		PlayerPrefsScript.SetLoadType(DungeonLoadType.LoadAutoSave);
		Application.LoadLevel(Application.loadedLevel);		
	}

	public virtual UIBtnChangePanel GetNextEventButton()
	{
		return gNextEventButton;
	}
	
	public virtual void DismissEventPanel()
	{
		gEventPanel.Dismiss();
	}
	
	public virtual  void BringInEventPanel()
	{
		gEventPanel.BringIn();
	}

	public virtual IEnumerator YourTurn()
	{
		// Pauses the game and plays the turn sound. After 0.1 seconds it shows the panel and sets
		// bYourTurnActive, which makes the next cursor select call CloseYourTurn. The method is a
		// coroutine, so it must be started with StartCoroutine.
		gDM.PauseGame(true);
		audio.PlayOneShot(gDM.gameSoundEffects.yourTurn);
		yield return new WaitForSeconds(0.1f);
		gYourTurnPanel.BringIn();
		bYourTurnActive = true;
	}

	public virtual void ShowAutoSaveGame(bool bShow)
	{
		Debug.Log("Showing SaveGame Panel");
		gSavingGameSprite.SetActive(bShow);
	}

	public virtual void CloseYourTurn()
	{
		// The prompt only closes when CheckValidInput accepts PLAYER_TURN. Otherwise the game
		// stays paused and the panel stays up.
		if(CheckValidInput(EVENT_KEYS.PLAYER_TURN))
		{
			// The attack count only goes up when a turn monitor exists and its object is active.
			if(gDM.turnMonitor && gDM.turnMonitor.gameObject.active)		
				gDM.turnMonitor.IncrementAttackCount();
			
			gDM.PauseGame(false);
			gYourTurnPanel.Dismiss();
			bYourTurnActive = false;
			// The end-turn control is turned on only when free move is off.
			ToggleEndTurn(!gDM.bFreeMove);
		}
	}

	//Handlescontrol of which ui buttons are enabled
	public virtual void DisableAllButtons(bool portrait, bool ability, bool pause, bool inventory, bool endturn)
	{
		// Each flag set to true disables its control. Every control is re-enabled first, so a
		// false flag always leaves that control enabled.
		Transform tButton = null;
		UIButton tbutton = null;
		UIActionBtn tActionBut = null;
		
		gPlayerSelect.controlIsEnabled  = true;
		if(portrait)
		 	gPlayerSelect.controlIsEnabled  = false;
		
		gAbilitySelect.controlIsEnabled = true;
		if(ability)
		{
			gAbilitySelect.controlIsEnabled = false;			
			if(tbutton)
				tbutton.controlIsEnabled = false;
		}
		
		// The pause button is found by name under gMainHUD, so a child named "PauseButton" with a
		// UIActionBtn must exist.
		tButton = gMainHUD.Find ("PauseButton");
		tActionBut = (tButton.GetComponent(typeof(UIActionBtn))) as UIActionBtn;		
		tActionBut.controlIsEnabled = true;		
		if(pause)
			tActionBut.controlIsEnabled = false;
		
		ToggleInventoryButton(true);
		if(inventory)
			ToggleInventoryButton(false);
	}	
	
	public virtual void SetSkipButton(bool onOff)
	{
		// The skip button is only shown or hidden while its object is active; onOff true shows it.
		if(gSkipButton.gameObject.activeSelf)
		gSkipButton.Hide(!onOff);
	}
	
	public virtual IEnumerator EndLevelPanel(bool isTutorial, int damageDealt, int damageTaken, int damageHealed, int xpEarned, int goldAccumulated, int secretsFound, int totalSecrets)
	{
		// Needs a scene object named "BG Music" with an AudioSource. The music is switched to the
		// end-level clip and set not to loop.
		GameObject bgMusic = GameObject.Find("BG Music");
		AudioSource musicAudioSource = bgMusic.GetComponent(typeof(AudioSource)) as AudioSource;
		musicAudioSource.clip = gDM.gameSoundEffects.endLevel;
		musicAudioSource.loop = false;
		musicAudioSource.Play();
	
		SetMainHUD(false, false, false);
		gDM.PauseGame(true);
		gNextEventButton.Hide(true);
		// The HUD is hidden and the game paused 0.75 seconds before the level-complete panel
		// appears.
		yield return new WaitForSeconds(0.75f);
		gPauseMenu.BringIn("Level Complete Panel");
		if(isTutorial)
		{
			// A tutorial level hides every stat and its label, then moves the header to y 0 and
			// shows a different localized heading.
			gLCPDamageDealt.Hide(true);
			gLCPDamageDealtLabel.Hide(true);
			gLCPDamageTaken.Hide(true);
			gLCPDamageTakenLabel.Hide(true);
			gLCPDamageHealed.Hide(true);
			gLCPDamageHealedLabel.Hide(true);
			gLCPXPEarned.Hide(true);
			gLCPXPEarnedLabel.Hide(true);
			gLCPGoldAccrued.Hide(true);
			gLCPGoldAccruedLabel.Hide(true);
			gLCPSecrets.Hide(true);
			gLCPSecretsLabel.Hide(true);

			var tempVar = gLCPHeader.transform.position;
			tempVar.y = 0;
			gLCPHeader.transform.position = tempVar;
			gLCPHeader.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 184);
		}
		else
		{
			gLCPDamageDealt.Text	= "" + damageDealt;
			gLCPDamageTaken.Text	= "" + damageTaken;
			gLCPDamageHealed.Text	= "" + damageHealed;
			gLCPXPEarned.Text		= "" + xpEarned;
			gLCPGoldAccrued.Text	= "" + goldAccumulated;
			// Secrets are shown as found over total; for example, 3 and 5 give "3/5".
			gLCPSecrets.Text		= "" + secretsFound + "/" + totalSecrets;
			
			
			var tempVar = gLCPHeader.transform.position;
			// With the stats shown, the header sits at y 195, above them.
			tempVar.y = 195;
			gLCPHeader.transform.position = tempVar;
			gLCPHeader.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 113);	
		}
	}
	
	public virtual  void SetTutorialMessage(string message)
	{
		// A null or empty message leaves the previous tutorial text in place.
		if(!string.IsNullOrEmpty(message))
			gTutorialMessage.Text = message;
	}
	
	public virtual EventSequence GetCurrentEvent()
	{
		return gEventSequence;
	}

	public virtual void DisplayRotateHelp(DIRECTIONS direction, bool touch)
	{
		// On Android and iPhone the touch pointer is always used, whatever the caller passed.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			touch = true;
		
		Transform pointer;	
		pointer = !touch ? gHelpingMouseRotate : gHelpingHandRotate;
		
		if(!pointer)
			Debug.LogWarning("DisplayRotateHelp called, but no help element found in scene.");
		else
		{
			// The chosen pointer is switched on if it is off, and is left on until
			// DismissRotateHelp runs.
			if(!pointer.gameObject.activeSelf)
				pointer.gameObject.active = true;
			
			if(pointer.animation)
			{
				if(direction == DIRECTIONS.LEFT)
				{
					Vector3 pointerPosition = pointer.position;
					// Left and right place the pointer at a fixed x before they play their
					// animation; up and down keep its current position.
					pointerPosition.x = -200;
					pointer.position = pointerPosition;
					pointer.animation.Play("Help Rotate Left");
				}
				else if(direction == DIRECTIONS.RIGHT)
				{
					Vector3 pointerPosition = pointer.position;
					pointerPosition.x = 250;
					pointer.position = pointerPosition;
					pointer.animation.Play("Help Rotate Right");
				}
				else if(direction == DIRECTIONS.UP)
					pointer.animation.Play("Help Rotate Up");
				else if(direction == DIRECTIONS.DOWN)
					pointer.animation.Play("Help Rotate Down");
			}
		}
	}
	
	public virtual void DismissRotateHelp()
	{
		// Hides both the hand and mouse pointers, skipping any that is missing or already off.
		if(gHelpingHandRotate && gHelpingHandRotate.gameObject.activeSelf)
			gHelpingHandRotate.gameObject.active = false;
		if(gHelpingMouseRotate && gHelpingMouseRotate.gameObject.activeSelf)
			gHelpingMouseRotate.gameObject.active = false;
	}
	
	public virtual void OnApplicationPause(bool pause)
	{
		// Unity calls this when the app is paused or resumed. A pause saves through gDM with
		// false; a resume does nothing, and so does a call without gDM.
		if(gDM)
		{
			if(pause)
				gDM.SaveGame(false);
		}
	}
	
	public virtual Transform GetMainHUDTransform()
	{
		return gMainHUD;
	}

	public virtual void CheckForAndDisplayEntityInformation()
	{
		EntityInfo tEntity = null;
		Vector3 position = Input.mousePosition;
		Ray ray = Camera.main.ScreenPointToRay(position);//Creates a ray from the camera to the position of the touch on the screen, to determine position on board it has touched.
		// Uses the same nearest-first raycast as HandleMouseSelect, but calls
		// OnObjectSelected(false) rather than true.
		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 1000);
		Array.Sort(hits , CompareHits);
		Debug.Log("hits.length: " + hits.Length);
		ObjectInfo tHit = null;
		for(int i = 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			Debug.Log("hit: " + hit.collider.gameObject.name);
			tHit = hit.transform.GetComponent(typeof(ObjectInfo)) as ObjectInfo;	
			if(tHit && tHit.OnObjectSelected(false))
			{
				Debug.Log("Found something");
				tEntity = tHit.GetComponent(typeof(EntityInfo)) as EntityInfo;
				break;
			}
			// When the hit's ObjectInfo does not accept, a hit on an EntityColliderInfo still
			// leads to its entity.
			EntityColliderInfo tEntityCollider = hit.transform.GetComponent(typeof(EntityColliderInfo)) as EntityColliderInfo;
			if(tEntityCollider)
			{
				Debug.Log("Found something");
				tEntity = tEntityCollider.GetEntityInfo();
				break;
			}
		}
		// Details are only shown for enemies, whether the entity was found directly or through
		// a collider object.
		if(tEntity && tEntity.IsEnemy)
		{
			// Each text line puts a Color value, joined as text, before the name or stat. Health
			// reads current over max joined by a backslash, so 7 and 12 give "7\12".
			var displayText = new Color( 0.8784314f, 0.6627451f, 0.13333334f) + tEntity.stats.entityName + "\n";
			displayText += UnityEngine.Color.red + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 3) + " " + UnityEngine.Color.white + tEntity.stats.strength + "\n";
			displayText += UnityEngine.Color.red + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 6) + " " + UnityEngine.Color.white + tEntity.stats.defense + "\n";
			displayText += UnityEngine.Color.red + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 185) + " " + UnityEngine.Color.white + tEntity.stats.movement + "\n";
			displayText += UnityEngine.Color.red + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 164) + ": " + UnityEngine.Color.white + tEntity.curHealth + "\\" + tEntity.stats.healthMax + "\n";
			// The info box uses the pausing form of the adjustable notification at position (0,0),
			// 300 by 250 in size, with text aligned left.
			AdjustableNotification(true, new Vector2(0,0),new Vector2(300,250), displayText, null, SpriteText.Alignment_Type.Left);
		}
	}

	public virtual IEnumerator LoadPullDown()
	{
		Debug.Log("Loading Pulldown!");
		// The pulldown panel stays up for 10 seconds, then the panel manager dismisses it.
		gGamePanelManager.BringIn("Pulldown Panel");
		yield return new WaitForSeconds(10);
		gGamePanelManager.Dismiss();
	}
}
