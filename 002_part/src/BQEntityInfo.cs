/*
 * Drives a boss entity that comes back after each defeat. OnDeath turns the vortex particles on
 * and blocks input. Update then sinks the body while the Die animation ends, turns the particles
 * off, and either respawns the boss or ends the level. A respawn moves the boss below the arena
 * and tweens it up into OnRespawn, which hands control back. Ending the level takes two deaths
 * once all three spouts are off.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable()]
public class BQEntityInfo : EntityInfo {
	public GameObject VortexEmitter;
	public Camera gBansheeCam;
	public GameObject gRespawnEffect;
	public Transform[] gSpoutList;
	public TriggerInfo gFinalTrigger;
	public GameObject[] gTriggerList;
	public bool bFinalVictory;
	public GameObject isntWorkingEvent;
	private bool isntWorkingFlag;
	public override void Update ()
	{
		// Nothing runs until the dungeon master reference is set.
		if(!gDM)return;
		if(gDM.gPauseGame)
		{
			// runOnceWhenPaused makes animations pause or resume once per change instead of every
			// frame.
			if(runOnceWhenPaused)
			{
				runOnceWhenPaused = false;
				PauseAnimations();
			}
		}
		else
		{
			if(gDM.GetDMPaused())return;
			UpdateOverheadParticles();
			
			if(IsMoving())
			{
				float distance = 0;
				if(points != null)
				{
					Vector3 gPos = transform.position;
					Vector3 destPos = points[points.Length - 1];
					distance = Vector3.Distance(gPos, destPos);
				}
			}
			
			if(!runOnceWhenPaused)
			{
				runOnceWhenPaused = true;
				UnPauseAnimations();
			}
			
			var EI = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
			// Death handling runs only while the entity is visible.
			if(curHealth == 0 && EI.bEnemyVisible)
			{
				if(animation.IsPlaying("Die") && gameObject.active)
				{
					Vector3 gDownward;
					// Once the Die animation is 80% through, the body sinks straight down at 3
					// units per second.
					if(animation["Die"].normalizedTime >= 0.8f)
					{
						gDownward = transform.TransformDirection((-Vector3.up));
						transform.Translate((gDownward * 3 * Time.deltaTime), Space.World);
					}
				}
				else
				{
					gDM.EnableNodeAtPosition(GetTile().position, true, 4, null);
					Component[] gPEs = (VortexEmitter.GetComponentsInChildren(typeof(ParticleEmitter), true));
					ParticleEmitter gPE = null;
					int i;
					for(i = 0; i < gPEs.Length; i += 1)
					{
						gPE = (ParticleEmitter)gPEs[i];
						gPE.emit = false;
					}
					// The first death with all streams off fires the final trigger, disables each
					// trigger object and sets bFinalVictory. It then still falls through to the
					// respawn below.
					if(AllStreamsOff() && !bFinalVictory)
					{
						gFinalTrigger.Trigger(null, true);
						
						for(i = 0; i < gTriggerList.Length; i += 1)
						{
							gTriggerList[i].SetActiveRecursively(false);
						}
						
						bFinalVictory = true;
					}
					else if(bFinalVictory)
					{
						// The next death queues the outro and EndLevel, removes the entity from
						// the DM and deactivates it.
						GameObject gEvent = GameObject.Find("Banshee Queen Outro");
						gDM.myGUI.BeginEvent(gEvent);
						gDM.AddEventToQueue(gDM.gameObject, "EndLevel", null);
						Debug.Log("A winner is you.");
						gDM.KillEntity(transform);
						
						// Moves the DM's current entity on before this one is cleaned from its
						// lists.
						if(gDM.GetEntity() == transform) gDM.cycleEntity(true);
						gDM.CleanEntityFromLists(transform);
						
						gameObject.SetActiveRecursively(false);
						gDM.CheckEnemySight(true);
						gDM.CreateMoveTileCache();
						gDM.SetBlockInput(false);
						return;
					}
					// On respawn, the entity leaves the dead list and regains full health. It
					// starts 40 units below (100, 0, -90) and rises there over 3 seconds, while
					// input stays blocked until OnRespawn.
					gDM.sDeadList.Remove("Entity" + gameObject.name);
					gDM.myGUI.SetMainHUD(false, false, false);
					gDM.CreateMoveTileCache();
					gRespawnEffect.SetActiveRecursively(true);
					
					curHealth = getHealthMax();
					UpdateHealthBar();
					
					gBansheeCam.enabled = true;
					
					transform.position = (new Vector3(100, (0-40), (0-90)));
					transform.eulerAngles = (new Vector3(0, 180, 0));
					
					gDM.SetBlockInput(true);
					EI.SetEnemyVisibility(true);
					animation.Play("Idle01");
					iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(100, 0, (0-90)), "time", 3F, "easeType", iTween.EaseType.linear, "onComplete", "OnRespawn"));
				}
			}
			else if(followingPath)
			{
				if(gDM.bUseAltPathing)
				{
					FindPoint(curpoint);
					Patrol();
				}
			}
			else if(makingAttack && !facingTarget)
			{
				RotateTowards(gDM.GetSelected().position);
			}
			else
			{
				// When an attack animation ends with no projectile in flight, the attack is marked
				// done. The exception is a non-enemy that has just finished defending.
				if(IsAttackAnimFinished())
				{
					bool blSwitch = true;
					if(animation.IsPlaying("InitDefend") && !IsEnemy)
					{
						blSwitch = false;
						//has just finished defending
					}
					
					bHiddenAttack = false;
					
					if(activeProjectile == null)
					{
						if(blSwitch) SetAttacked();
						if(!gDM.bPlayerTurn) StartCoroutine(WaitForASecond());
					}
				}
			}
			// A projectile in flight ends the attack only once it reaches its destination, and it
			// is then destroyed at once.
			if(activeProjectile && !IsAttackAnimPlaying())
			{
				ProjectileBehavior proB = (ProjectileBehavior)activeProjectile.GetComponent(typeof(ProjectileBehavior));
				
				if(proB.DestinationReached())
				{
					DestroyImmediate(activeProjectile);
					activeProjectile = null;
					SetAttacked();
					finalizingAttack = false;
					if(!gDM.bPlayerTurn) StartCoroutine(WaitForASecond());
				}
			}
		}
	}
	
	public virtual void OnDeath ()
	{
		Component[] gPEs = (VortexEmitter.GetComponentsInChildren(typeof(ParticleEmitter), true));
		ParticleEmitter gPE = null;
		
		for(int i = 0; i < gPEs.Length; i += 1)
		{
			gPE = (ParticleEmitter)gPEs[i];
			gPE.emit = true;
		}
		
		gDM.SetBlockInput(true);
	}
	
	/// <summary>
	/// Runs from the tween's onComplete. After two seconds, the first respawn starts
	/// isntWorkingEvent and later respawns restore the HUD. Then the camera and effect turn off,
	/// and input and the DM's death wait are released.
	/// </summary>
	public virtual IEnumerator OnRespawn ()
	{
		yield return new WaitForSeconds(2F);
		if(!isntWorkingFlag)
		{
			gDM.myGUI.BeginEvent(isntWorkingEvent);
			isntWorkingFlag = true;
		}
		else
		{
			gDM.myGUI.SetMainHUD(true, true, false);
		}
		gBansheeCam.enabled = false;
		gRespawnEffect.SetActiveRecursively(false);
		setPosition(transform.position);
		gDM.SetBlockInput(false);
		
		gDM.bWaitForDeath = false;
		gDM.CreateMoveTileCache();
	}
	
	/// <summary>
	/// Returns true only when the first three spouts are all inactive, so gSpoutList needs at least
	/// three entries.
	/// </summary>
	public virtual bool AllStreamsOff ()
	{
		if(!gSpoutList[0].gameObject.active && !gSpoutList[1].gameObject.active && !gSpoutList[2].gameObject.active)
		{
			return true;
		}
		return false;
	}
}
