/*
 * Map triggers that run a list of configured events when a valid entity reaches them, or when
 * forced. Events include cutscenes, notifications, teleports, door changes, ambushes, escorts,
 * enabling objects and toggling water. Most events are queued on the DungeonMaster rather than run
 * at once. Objective triggers fire only after every listed objective has reached them, and they
 * then spawn a hidden reward. Awake hides the objects that the events will later reveal, and
 * LoadTriggeredTrigger restores that revealed state when a save is reloaded.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// eventType chooses which fields are read. CloseDoor uses eventObject[0], boolean1 to also lock,
/// and int1 as the lock argument. Ambush uses objectiveList, float1 as a queue timer and boolean1
/// for smoke. Teleport uses teleportLocation.
/// </summary>
[System.Serializable]
public class TriggerEvent {
	public TriggerTypes eventType ;
	
	public GameObject[] eventObject = new GameObject[1];
	public GameObject cutsceneObject;
	public Transform teleportLocation;
	public string notificationText = string.Empty;
	public GameObject[] objectiveList = new GameObject[1];
	public bool boolean1;
	public float float1;
	public int int1;
}

[System.Serializable]
public class TriggerInfo : ObjectInfo {
	public Transform[] gLinkedTriggers ;
	public bool gDestroyOnTrigger = true;
	public Vector2 gNotificationSize = new Vector2 (600,400);
	public Vector2 gNotificationPosition = new Vector2 (0,0);
	public GameObject[] gObjectiveList;
	public ChestInfo gReward;
	public TriggerEvent[] gTriggerEvents;
	public bool bObjective;
	public bool bLinked;
	/// <summary>
	/// Scratch list rebuilt on every CheckFinalObjective call.
	/// </summary>
	UnityScript.Lang.Array gObjectiveCopy = new UnityScript.Lang.Array ();
	/// <summary>
	/// Makes Awake run once, because another trigger may call it directly before Unity does.
	/// </summary>
	bool bIsAwake ;
	public bool bTriggered ;
	
    public virtual void OnDrawGizmos () {
        Color c = Color.green;
        c.a = 0.5f;
        Gizmos.color = c;
        Gizmos.DrawWireCube (transform.position, new Vector3 (3, 0.1f, 3));
    }
	
    public virtual void Awake () {
		if (!bIsAwake) {
			bIsAwake = true;
			if (!gDM) {
				GameObject dungeonmaster = GameObject.Find ("Dungeon");
				gDM = dungeonmaster.GetComponent (typeof(DungeonMaster)) as DungeonMaster;
			}
			
			// The reward stays hidden until the objective completes and SpawnReward shows it.
			if (gReward && gReward.gameObject.active && gameObject.active) {
				gReward.gameObject.SetActive (false);
			}
			
			for (int j = 0; j<gTriggerEvents.Length; j++ ) {
				if (gTriggerEvents[j] != null) {
					if (gTriggerEvents[j].eventType == TriggerTypes.Ambush) {
						for (int k = 0; k<gTriggerEvents[j].objectiveList.Length; k++ ) {
							if (gTriggerEvents[j].objectiveList[k]) {
								gTriggerEvents[j].objectiveList[k].SetActive (false);
							}
						}
					} else if (gTriggerEvents[j].eventType == TriggerTypes.EnableObjects) {
						for (int k = 0; k<gTriggerEvents[j].eventObject.Length; k++ ) {
							if (gTriggerEvents[j].eventObject[k]) {
								// A nested trigger is woken before its object is deactivated, so
								// its own setup, such as hiding its reward and targets, still
								// runs.
								TriggerInfo trig = gTriggerEvents[j].eventObject[k].GetComponent (typeof(TriggerInfo)) as TriggerInfo;
								if (trig) {
									trig.Awake ();
								}
								
								gTriggerEvents[j].eventObject[k].SetActive (false);
							}
							
						}
					} else if (gTriggerEvents[j].eventType == TriggerTypes.StartEscort) {
						if (gTriggerEvents[j].eventObject.Length>0 && gTriggerEvents[j].eventObject[0]) {
							gTriggerEvents[j].eventObject[0].SetActive (false);
						}
					}
				}
			}
		}
    }
	
    public virtual void Trigger (Transform targetObj) {
		Trigger (targetObj, false);
    }
	
    /// <summary>
    /// forceTrigger skips the entity and objective checks, so targetObj may be null in that case.
    /// </summary>
    public virtual void Trigger (Transform targetObj, bool forceTrigger) {
		bool bRemoveFromScene = false;
		Debug.Log ("TriggerInfo.Trigger() - " + targetObj + ", " + gameObject.name + ", " + bTriggered);
		if (targetObj || forceTrigger) {
			int i = 0;
			int j = 0;
			if (!forceTrigger) {
				EntityInfo targetInfo = targetObj.GetComponent (typeof(EntityInfo)) as EntityInfo;
				if (!targetInfo || (targetInfo.IsEnemy && !bObjective)) {
					return ;
				}
				
				// Each call removes targetObj from the objective list, so a trigger with three
				// objectives proceeds only on the third distinct arrival. The second
				// CheckFinalObjective call runs on the now-empty list and still returns true, so
				// the reward spawns at the target's x and z with y set to 0.
				if (bObjective && !CheckFinalObjective (targetObj)) {
					return ;
				} else if (bObjective && CheckFinalObjective (targetObj)) {
					Debug.Log ("Spawn Reward!");
					SpawnReward (new Vector3 (targetObj.position.x, 0, targetObj.position.z));
				}
			}
			
			// A trigger with no events only relays to its active linked triggers. It takes this
			// path even when gDestroyOnTrigger is set, and it is not removed here.
			if (gTriggerEvents.Length == 0 && gLinkedTriggers.Length >= 1) {
				for (i = 0; i<gLinkedTriggers.Length; i++) {
					if (gLinkedTriggers[i].gameObject.active) {
						TriggerInfo trig = gLinkedTriggers[i].GetComponent (typeof(TriggerInfo)) as TriggerInfo;
						trig.Trigger (targetObj, forceTrigger);
					}
					
				}
				
			} else {
				for (i = 0; i<gTriggerEvents.Length; i++ ) {
					TriggerEvent trigEvent = gTriggerEvents[i];
					Debug.Log (this + ": " + trigEvent.eventType);
					switch (trigEvent.eventType) {
					case TriggerTypes.Event:
						if (trigEvent.cutsceneObject) {
							gDM.myGUI.BeginEvent (trigEvent.cutsceneObject);
						}
						
						break;
					case TriggerTypes.Notification:
						gDM.AdjustableNotification (true, gNotificationPosition, gNotificationSize, trigEvent.notificationText, null, SpriteText.Alignment_Type.Center);
						break;
					case TriggerTypes.Teleport:
						Debug.Log ("Triggered a TELEPORT! " + gDM);
						//Queue up events
						Transform trans = transform.Find ("Teleporter");
						TeleporterInfo tele = trans.GetComponent (typeof(TeleporterInfo)) as TeleporterInfo;
						Transform[] transforms = new Transform[3];
						transforms[0] = trigEvent.teleportLocation;
						transforms[1] = targetObj;
						transforms[2] = transform;
						gDM.AddEventToQueue (trans.gameObject, "ActivateTeleporter", trigEvent.teleportLocation);
						gDM.AddEventToQueue (gDM.gameObject, "Teleport", transforms);
						if (gDestroyOnTrigger) {
							bRemoveFromScene = true;
						}
						break;
					case TriggerTypes.SecretDoor:
						gDM.statSecretsFound ++;
						// eventObject[0] plays its animation, and the doors are read from
						// objectiveList.
						trigEvent.eventObject[0].animation.Play ();
						TriggerSecretDoors (trigEvent);
						break;
					case TriggerTypes.EndOfLevel:
						gDM.AddEventToQueue (gDM.gameObject, "EndLevel", null);
						break;
					case TriggerTypes.CloseDoor:
						if (trigEvent.eventObject[0]) {
							gDM.AddEventToQueue (trigEvent.eventObject[0], "CloseDoor", null);
							if (trigEvent.boolean1) {
								gDM.AddEventToQueue (trigEvent.eventObject[0], "LockDoor", trigEvent.int1);
							}
						} else {
							Debug.Log ("No Door Found!");
						}
						
						break;
					case TriggerTypes.OpenDoor:
						if (trigEvent.eventObject[0]) {
							gDM.AddEventToQueue (trigEvent.eventObject[0], "EventOpenDoor", null);
						} else {
							Debug.Log ("No Door Found!");
						}
						break;
					case TriggerTypes.UnlockDoor:
						if (trigEvent.eventObject[0]) {
							gDM.AddEventToQueue (trigEvent.eventObject[0], "UnlockDoor", null);
						} else {
							Debug.Log ("No Door Found!");
						}
						break;
					case TriggerTypes.Ambush:
						bTriggered = true;
						gDM.PlaySound (gDM.gameSoundEffects.ambushed);
						// The timer is queued ahead of the smoke and the spawn, so it applies
						// before those events in queue order.
						if (trigEvent.float1 != 0) {
							gDM.AddEventToQueue (gDM.gameObject, "SetQueueTimer", trigEvent.float1);
						}
						
						if (trigEvent.boolean1) {
							gDM.AddEventToQueue (gDM.gameObject, "AmbushSmoke", trigEvent.objectiveList);
						}
						
						gDM.AddEventToQueue (gDM.gameObject, "AmbushSpawnEnemies", trigEvent.objectiveList);
						break;
					case TriggerTypes.StartEscort:
						gDM.AddEventToQueue (gDM.gameObject, "StartEscort", trigEvent.eventObject[0]);
						break;
					case TriggerTypes.EnableObjects:
						bTriggered = true;
						for (j = 0; j<trigEvent.eventObject.Length; j++) {
							if (trigEvent.eventObject[j]) {
								trigEvent.eventObject[j].SetActive (true);
							}
						}
						
						break;
					case TriggerTypes.ToggleWater:
						TileInfo tile = null;
						EntityInfo ent = null;
						bool bOkToGo = true;
						// The first pass aborts the whole toggle if any raised-water tile holds a
						// non-flying entity, so no tile changes at all in that case.
						for (j = 0; j<trigEvent.eventObject.Length; j++) {
							if (trigEvent.eventObject[j]) {
								tile = trigEvent.eventObject[j].GetComponent (typeof(TileInfo)) as TileInfo;
								if (tile && tile.bWaterRaised && tile.getEntity ()) {
									ent = tile.getEntity ().GetComponent (typeof(EntityInfo)) as EntityInfo;
									if (ent && !ent.IsFlying) {
										bOkToGo = false;
										gDM.myGUI.AddMessage (DMLocalization.instance.GetLocalizationText (DMLocalization.TABLE.ENEMIES, 231));
										break;
									}
									
								}
							}
							
						}
						
						if (bOkToGo) {
							// Each tile flips independently. If A is raised and B is lowered, A is
							// lowered and B is raised.
							for (j = 0; j<trigEvent.eventObject.Length; j++) {
								if (trigEvent.eventObject[j]) {
									tile = trigEvent.eventObject[j].GetComponent (typeof(TileInfo)) as TileInfo;
									if (tile) {
										if (tile.bWaterRaised) {
											tile.LowerWater ();
										} else {
											tile.RaiseWater ();
										}
										
									}
									
								}
								
							}
							
						}
						break;
					}
					
					
				}
				
				if (gDestroyOnTrigger) {
					// After a teleport, deactivation is queued, so it follows the teleport events
					// already queued. In all other cases the linked triggers and this trigger are
					// deactivated immediately and pushed to the dead list with a "Trigger" prefix.
					if (bRemoveFromScene) {
						Debug.Log ("Pushing " + gameObject.name + " to Dead List");
						gDM.sDeadList.Push ("Trigger" + gameObject.name);
						gDM.AddEventToQueue (gameObject, "Deactivate", null);
					} else {
						
						if (gLinkedTriggers != null) {
							for (i = 0; i<gLinkedTriggers.Length; i++) {
								Debug.Log ("Pushing " + gLinkedTriggers[i].gameObject.name + " to Dead List");
								gDM.sDeadList.Push ("Trigger" + gLinkedTriggers[i].gameObject.name);
								gLinkedTriggers[i].gameObject.SetActive (false);
							}
						}
						
						Debug.Log ("Pushing " + gameObject.name + " to Dead List");
						gDM.sDeadList.Push ("Trigger" + gameObject.name);
						gameObject.SetActive (false);
					}
					
				}
				
			}
			
		}
		
    }
	
	
    /// <summary>
    /// Receiver of the "Deactivate" event queued after a teleport.
    /// </summary>
    public virtual void Deactivate () {
		Debug.Log ("Pushing " + gameObject.name + " to Dead List");
		gDM.sDeadList.Push ("Trigger" + gameObject.name);
		gameObject.SetActive (false);
    }
	
    public virtual void ShowTeleporter (bool show) {
		Transform trans = transform.Find ("Teleporter");
		if (trans) {
			trans.gameObject.SetActive (show);
		}
		
    }
	
    /// <summary>
    /// Removes every entry whose transform is targetObj and writes the shortened array back, then
    /// reports whether none remain. For [A,B,C] with target B, the result is [A,C] and false. After
    /// A and C also arrive, the list is empty and the result is true. Every entry must be non-null
    /// because each one is dereferenced.
    /// </summary>
    public virtual bool CheckFinalObjective (Transform targetObj) {
		gObjectiveCopy.Clear ();
		for (int i = 0; i<gObjectiveList.Length; i++) {
			gObjectiveCopy.Add (gObjectiveList[i]);
		}
		
		// Scans from the end so that RemoveAt on the copy does not shift the indices still to be
		// visited.
		for (int j = gObjectiveList.Length - 1; j>=0; j--) {
			if (gObjectiveList[j].transform == targetObj) {
				gObjectiveCopy.RemoveAt (j);
			}
			
		}
		
		gObjectiveList = gObjectiveCopy.ToBuiltin (typeof(GameObject)) as GameObject[];
		return gObjectiveList == null || gObjectiveList.Length <= 0;
    }
	
    public virtual void SpawnReward (Vector3 rewardPos) {
		if (gReward) {
			gReward.transform.position = rewardPos;
			gReward.setPosition (rewardPos);
			gReward.gameObject.SetActive (true);
			// Updates gDM's node at the reward's position once the reward becomes visible there.
			gDM.EnableNodeAtPosition (rewardPos, false, 4, null);
		}
		
    }
	
    public virtual void TriggerSecretDoors (TriggerEvent triggerEvent) {
		bool bOpened = false;
		Debug.Log ("secretDoor: " + triggerEvent + " " + triggerEvent.objectiveList.Length);
		for (int i = 0; i<triggerEvent.objectiveList.Length; i++) {
			SecretDoorInfo sdInfo = triggerEvent.objectiveList[i].GetComponent (typeof(SecretDoorInfo)) as SecretDoorInfo;
			if (sdInfo) {
				bOpened = true;
				sdInfo.OpenDoor ();
			}
			
		}
		
		// The message and the camera shake occur only if at least one objectiveList entry had
		// SecretDoorInfo.
		if (bOpened) {
			gDM.myGUI.AddMessage (DMLocalization.instance.GetLocalizationText (DMLocalization.TABLE.ENEMIES, 232));
			gDM.ShakeCamera (1);
		}
		
    }
	
    /// <summary>
    /// Restores a trigger that had already fired before a save. The reward's tile is cleared and
    /// the reward is reloaded through EasyLoad. Ambush and enabled objects are reactivated and
    /// reloaded, and any escort is queued again.
    /// </summary>
    public virtual void LoadTriggeredTrigger (SaveMessage saveMessage) {
		int i = 0;
		int j = 0;
		TriggerInfo triggerInfo = null;
		if (gReward) {
			TileInfo tile = gDM.GetTileInfoAtPosition (new Vector2 (gReward.transform.position.x, gReward.transform.position.z));
			Debug.Log ("Getting tileInfo at: " + new Vector2 (gReward.transform.position.x, gReward.transform.position.z));
			if (tile) {
				Debug.Log ("Removing reward from: " + tile.gameObject.name);
				// The tile's object reference is cleared so that it can be set again from the
				// loaded reward position.
				tile.gObject = null;
			}
			
			gReward.gameObject.SetActive (true);
			gReward.gameObject.BroadcastMessage ("EasyLoad", saveMessage);
			// The position is reapplied only if the reward is still active after EasyLoad has
			// processed the save.
			if (gReward.gameObject.activeInHierarchy) {
				Debug.Log ("spawning reward on reload: " + gReward.transform.position);
				gReward.setPosition (gReward.transform.position);
				gReward.gameObject.SetActive (true);
			}
			
		}
		
		for (i = 0; i<gTriggerEvents.Length; i++) {
			if (gTriggerEvents[i] != null) {
				if (gTriggerEvents[i].eventType == TriggerTypes.Ambush) {
					for (j = 0; j<gTriggerEvents[i].objectiveList.Length; j++) {
						if (gTriggerEvents[i].objectiveList[j]) {
							gTriggerEvents[i].objectiveList[j].SetActive (true);
							gTriggerEvents[i].objectiveList[j].SendMessage ("EasyLoad", saveMessage);
						}
						
					}
					
				} else if (gTriggerEvents[i].eventType == TriggerTypes.EnableObjects) {
					for (j = 0; j<gTriggerEvents[i].eventObject.Length; j++) {
						if (gTriggerEvents[i].eventObject[j]) {
							gTriggerEvents[i].eventObject[j].SetActive (true);
							gTriggerEvents[i].eventObject[j].SendMessage ("EasyLoad", saveMessage);
						}
						
					}
					
				} else if (gTriggerEvents[i].eventType == TriggerTypes.StartEscort) {
					Debug.Log ("Loading Escort: ");
					gDM.AddEventToQueue (gDM.gameObject, "StartEscort", gTriggerEvents[i].eventObject[0]);
				}
				
			}
			
		}
		// This reproduces the end state of a destroying trigger without replaying its events.
		if (gDestroyOnTrigger) {
			gameObject.SetActive (false);
		}
		
    }
}
