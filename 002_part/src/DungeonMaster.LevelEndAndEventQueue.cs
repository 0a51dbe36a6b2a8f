/*
 * Runs the end of a level, the scripted event queue, the restore of saved objects at startup, the
 * resolution of status damage, and the handoff of turns between heroes, escort and enemies.
 * EndLevel and LoadNextLevel both turn the loaded scene index into a level number, save
 * between-level data, and then open the end panel or pick the next scene. Scripted events are
 * stored in eventQueueManager as triples of target object, method name and argument, and the queue
 * only moves on when something calls NextEventFromQueue. FinalizeStatusAttack raises
 * bYieldForStatus while it plays out damage, and EndTurn waits on that flag before it hands
 * control to the next side through setEntity.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class DungeonMaster : MonoBehaviour {

	//=================================
	//      PUBLIC FUNCTIONS
	//=================================

	//========================
	public virtual void EndLevel() {

		// Scene indices above numLevels map back by subtracting numLevels, so with numLevels 15
		// both scene 18 and scene 3 count as level 3.
		int realLoadedLevel;
		if(Application.loadedLevel > PlayerPrefsScript.numLevels)
		realLoadedLevel = Application.loadedLevel - PlayerPrefsScript.numLevels;
		else
		realLoadedLevel = Application.loadedLevel;
		

		
		// Achievements are reported only on the iPhone player, and levels outside 1 to 15 report
		// nothing. Each chapter is three levels: the first two report 33.3 and 66.6 percent.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			switch (realLoadedLevel)
			{
			case 1:  GameCenterBinding.reportAchievement("He_Got_Away", 33.3f); break;
			case 2:  GameCenterBinding.reportAchievement("He_Got_Away", 66.6f); break;
			// The third level of a chapter reports 100 percent only once, because the PlayerPrefs
			// flag is set before the report and checked on every later clear.
			case 3:  if(!PlayerPrefsScript.GetBool("ACHIEVEMENT_Chap1"))
					 {
					 	PlayerPrefsScript.SetBool("ACHIEVEMENT_Chap1",true);
					 	GameCenterBinding.reportAchievement("He_Got_Away", 100.0f); 
					 }
			 		 break;
		
			case 4:  GameCenterBinding.reportAchievement("Kill_her_Queen", 33.3f); break;
			case 5:  GameCenterBinding.reportAchievement("Kill_her_Queen", 66.6f); break;
			case 6:  if(!PlayerPrefsScript.GetBool("ACHIEVEMENT_Chap2"))
					 {
						PlayerPrefsScript.SetBool("ACHIEVEMENT_Chap2",true);
						GameCenterBinding.reportAchievement("Kill_her_Queen", 100.0f); 
					 }
					 break;
												
			case 7:  GameCenterBinding.reportAchievement("Now_THATS_a_Twist", 33.3f); break;
			case 8:  GameCenterBinding.reportAchievement("Now_THATS_a_Twist", 66.6f); break;
			case 9:  if(!PlayerPrefsScript.GetBool("ACHIEVEMENT_Chap3"))
					 {
					 	PlayerPrefsScript.SetBool("ACHIEVEMENT_Chap3",true);
					 	GameCenterBinding.reportAchievement("Now_THATS_a_Twist", 100.0f); 
					 }
			 		 break;
			 		 
			case 10:  GameCenterBinding.reportAchievement("Took_an_Arrow_to_the_Knee", 33.3f); break;
			case 11:  GameCenterBinding.reportAchievement("Took_an_Arrow_to_the_Knee", 66.6f); break;
			case 12:  if(!PlayerPrefsScript.GetBool("ACHIEVEMENT_Chap4"))
					 {
					 	PlayerPrefsScript.SetBool("ACHIEVEMENT_Chap4",true);
					 	GameCenterBinding.reportAchievement("Took_an_Arrow_to_the_Knee", 100.0f); 
					 }
			 		 break;
			 		 
			case 13:  GameCenterBinding.reportAchievement("Conquered", 33.3f); break;
			case 14:  GameCenterBinding.reportAchievement("Conquered", 66.6f); break;
			case 15:  if(!PlayerPrefsScript.GetBool("ACHIEVEMENT_Chap5"))
					 {
					 	PlayerPrefsScript.SetBool("ACHIEVEMENT_Chap5",true);
					 	GameCenterBinding.reportAchievement("Conquered", 100.0f); 
					 }
			 		 break;
			 		 		 		 
			}
		}

		// bGameOver is set before saving and before the panel coroutine starts.
		bGameOver = true;
		gDungeon.SaveBetweenLevelData();
		// DungeonBuilder is optional. When it is present, its gSaveIndex picks this dungeon's
		// entry in totalSecrets; otherwise -1 is passed as the secret total.
		DungeonBuilder dBuild = GetComponent( typeof(DungeonBuilder) ) as DungeonBuilder;
		
		if(dBuild)
		{
			int index = dBuild.gSaveIndex;
			StartCoroutine( myGUI.EndLevelPanel(false, statDamageDealt, statDamageTaken, 
			statDamageHealed, statXPEarned, statGoldAccrued, statSecretsFound, (int)totalSecrets[index]) );
		}
		else
			StartCoroutine( myGUI.EndLevelPanel(false, statDamageDealt, statDamageTaken, 
			statDamageHealed, statXPEarned, statGoldAccrued, statSecretsFound, -1) );
	}
	
	//========================
	public virtual void LoadNextLevel() {
		
		// Same scene-to-level mapping as in EndLevel.
		int realLoadedLevel;
		if(Application.loadedLevel > PlayerPrefsScript.numLevels)
		realLoadedLevel = Application.loadedLevel - PlayerPrefsScript.numLevels;
		else
		realLoadedLevel = Application.loadedLevel;
		
		
		Debug.Log("LoadNextLevel() - Loading Next Level");
		gDungeon.SaveBetweenLevelData();
				
		// The MainMenu child and its UIPanelManager are used without null checks, so both must
		// exist whenever the EZ GUI object does.
		GameObject ezObj = GameObject.Find("EZ GUI");
		if(ezObj)
		{
			Debug.Log("LoadNextLevel() - Loading Panel...");
			Transform panelTransform = ezObj.transform.Find("MainMenu");
			UIPanelManager panelManager = panelTransform.GetComponent( typeof(UIPanelManager) ) as UIPanelManager;
			panelManager.BringIn("Loading Panel");
		}
		
		// lastLevelCleared only ever grows: if 5 is stored and level 3 is cleared, 5 stays.
		if( PlayerPrefs.GetInt("lastLevelCleared") < realLoadedLevel )
		PlayerPrefs.SetInt("lastLevelCleared", realLoadedLevel);
						
		int newLoadedLevel;
		// The target is always the last scene index, whatever level is loaded; with levelCount 20
		// it is scene 19.
		newLoadedLevel = Application.levelCount - 1;
		
		System.GC.Collect();
		Debug.Log("LoadNextLevel() - Loading Next Level: " + newLoadedLevel + ", loadedLevel: " + Application.loadedLevel + ", leveCount-2: " + (Application.levelCount - 2) + "playerPrefsScript.numLevels: " + PlayerPrefsScript.numLevels);
		
		// Example with levelCount 20 and numLevels 15: scene 5 loads scene 19. Scene 15 fails the
		// numLevels test and scene 18 equals levelCount - 2, so both go to the scene index stored
		// in mainMenuLevelNum.
		if (Application.loadedLevel < Application.levelCount - 2 && Application.loadedLevel != PlayerPrefsScript.numLevels)
		{
			Debug.Log("Loading next level...");
			Application.LoadLevel(newLoadedLevel);
		} else if (Application.loadedLevel == Application.levelCount - 2) {
			Debug.Log("Loading main menu level: " + PlayerPrefs.GetInt("mainMenuLevelNum"));
			Application.LoadLevel(PlayerPrefs.GetInt("mainMenuLevelNum"));
		} else {
			Debug.Log("Loading main menu level: " + PlayerPrefs.GetInt("mainMenuLevelNum"));
			Application.LoadLevel(PlayerPrefs.GetInt("mainMenuLevelNum"));
		}
	}
	
	//========================
	public virtual bool GetDoubleTime()   {	return bDoubleTime;	}
	
	//========================
	public virtual void  SetDoubleTime(bool onOff) {	bDoubleTime = onOff;	}	
	
	//========================
	public virtual void SetSelectionTargets(Transform target1, Transform target2)
	{
		// Both targets are cleared first, so passing null drops the previous target rather than
		// keeping it.
		waitForSelectionTarget = null;
		waitForSelectionTarget2 = null;
		if(target1 != null)
		waitForSelectionTarget = target1;
		if(target2 != null)
		waitForSelectionTarget2 = target2;
	}
	
	//======================== God Mode Cheat
	public virtual void GodMode(bool onOff)
	{
		bGodMode = onOff;
	}
	
	//========================
	public virtual void PlayErrorSound()
	{
		// Each sound helper sets soundVol on the shared AudioSource before the one-shot, so a
		// volume change applies from the next sound on. A missing clip is skipped without a sound.
		gameObject.audio.volume = PlayerPrefsScript.soundVol;		
		if(gameSoundEffects.error)
		gameObject.audio.PlayOneShot(gameSoundEffects.error);
	}
	
	//========================
	public virtual void PlaySelectionSound()
	{
		gameObject.audio.volume = PlayerPrefsScript.soundVol;
		if(gameSoundEffects.inGameSelection)
		gameObject.audio.PlayOneShot(gameSoundEffects.inGameSelection);
	}
	
	//========================
	public virtual void PlaySelectTargetSound()
	{
		gameObject.audio.volume = PlayerPrefsScript.soundVol;		
		if(gameSoundEffects.targetSelected)
		gameObject.audio.PlayOneShot(gameSoundEffects.targetSelected);
	}
	
	//========================
	public virtual void PlayEnemiesSpotted()
	{
		gameObject.audio.volume = PlayerPrefsScript.soundVol;		
		if(gameSoundEffects.enemiesSpotted)
		gameObject.audio.PlayOneShot(gameSoundEffects.enemiesSpotted);
	}
	
		//========================
	public virtual void PlaySound(AudioClip soundToPlay)
	{
		// Unlike the helpers above, this one does not check the clip for null.
		gameObject.audio.volume = PlayerPrefsScript.soundVol;
		gameObject.audio.PlayOneShot(soundToPlay);
	}
	
	//========================
	public virtual Transform GetgOther(){return gOther;}
	
	//========================
	public virtual Transform GetGSelection()	{return gSelection;}
	
	//========================
	public virtual Transform getgCameraTarget(){return gCameraTarget;}
	
	//========================
	public virtual void SetQueueTimer(float time)
	{
		// The queue advances at once, so within this method the stored time does not delay the
		// next event.
		gQueueTimer = time;
		NextEventFromQueue();
	}

	//======================== new event queue system, FOR SCRIPTED EVENTS
	 
		public virtual void AmbushSmoke(GameObject[] enemyList)
		{
			// The game is paused and bQueueTimer is set, and one smoke particle appears at each
			// enemy's position. This method does not advance the queue, so a later queued step
			// must do that.
			PauseGame(true); 	
			bQueueTimer = true;
			
			for(int i=0; i < enemyList.Length; i++)
			{
				Instantiate(gSmokeParticle, enemyList[i].transform.position, Quaternion.identity);
			}
			
		}
		/// <summary>
		/// Each enemy is enabled and given a health bar with the flag true. NextEventFromQueue
		/// dispatches through SendMessage, which runs the next event at once, before the game is
		/// unpaused and the selection is cleared.
		/// </summary>
		public virtual void AmbushSpawnEnemies(GameObject[] enemyList)
		{	
			for(int i=0; i < enemyList.Length; i++)
			{
					EnableEntity(enemyList[i].transform);
					cameraScript.AddHealthBar(enemyList[i].transform, true);
			}
	
			NextEventFromQueue();
			PauseGame(false);
			ClearSelection();
		}
		
		/// <summary>
		/// The queue advances and the game unpauses even when escortObject is null; only the
		/// enabling and the health bar depend on it.
		/// </summary>
		public virtual void StartEscort(GameObject escortObject)
		{
			if (escortObject)
			{
					EnableEntity(escortObject.transform);
					cameraScript.AddHealthBar(escortObject.transform, false);
			}
			
				NextEventFromQueue();
				PauseGame(false);
				ClearSelection();
		}
		
	//The queue system was created to allow for a chaining of events that need to happen one after another that should only require the one call
	//Most useful for timing events in scripted events with a 2nd event may need to be called after the first event is finished, after a time is up or when finished with a yield or with a coroutine
	//If need to set another queue timer while other events are running, you will need the animation or other event to run the SetQueueTimer function.
		public virtual void AddEventToQueue(GameObject eventGameObject, string startEventFunction, System.Object objectToPass)
		{
			// Each event takes three queue entries. While an event is running, new ones go to the
			// back; otherwise the event is sent at once.
			if(eventQueueRunning)
			{
				eventQueueManager.Push(eventGameObject);
				eventQueueManager.Push(startEventFunction);
				eventQueueManager.Push(objectToPass);
			}
			else
			{
				// When objectToPass is null or converts to false under the Boo runtime's truth
				// test, the method is sent without an argument.
				eventQueueRunning = true;
				bQueueTimer = false;
				if(Boo.Lang.Runtime.RuntimeServices.ToBool(objectToPass))
				eventGameObject.SendMessage(startEventFunction, objectToPass);
				else
				eventGameObject.SendMessage(startEventFunction);
			}
		}
		public virtual void AddEventToFrontOfQueue(GameObject eventGameObject, string startEventFunction, System.Object objectToPass)
		{
			if(eventQueueRunning)
			{
				// The entries are unshifted in reverse, so the front reads object, method name,
				// argument, which is the order NextEventFromQueue shifts them in.
				eventQueueManager.Unshift(objectToPass);
				eventQueueManager.Unshift(startEventFunction);
				eventQueueManager.Unshift(eventGameObject);
			}
			else
			{
				eventQueueRunning = true;
				bQueueTimer = false;
				if(Boo.Lang.Runtime.RuntimeServices.ToBool(objectToPass))
				eventGameObject.SendMessage(startEventFunction, objectToPass);
				else
				eventGameObject.SendMessage(startEventFunction);
			}
						
		}
		
		public virtual void NextEventFromQueue()
		{
			// Three shifts per event rely on the queue length staying a multiple of three, which
			// both add methods keep.
			if(eventQueueManager.length > 0)
			{
				GameObject gO = eventQueueManager.Shift() as GameObject;
				string stringMethod = eventQueueManager.Shift() as string;
				System.Object obj = eventQueueManager.Shift();
				// The flag is set before dispatch. With one event queued (length 3), the length
				// drops to 0 and the flag goes false, so an AddEventToQueue call made by that
				// event starts at once instead of waiting in the queue.
				if(eventQueueManager.length > 0)
				eventQueueRunning = true;
				else
				eventQueueRunning = false;
				if(Boo.Lang.Runtime.RuntimeServices.ToBool(obj))
				gO.SendMessage(stringMethod, obj);
				else
				gO.SendMessage(stringMethod);
			}
			else
			{
				eventQueueRunning = false;//no more events to run
			}
		}

		public virtual bool IsEventRunning()   {	return eventQueueRunning;	}
		
	//========================
		public virtual void PlayPlayerSelectSound(PlayerInfo playerInfo){}
		public virtual void PlayPlayerConfirmWalkSound(PlayerInfo playerInfo){}

	//======================== Run at Startup
public virtual void EnemiesAtStartup(GameObject[] gObjectiveList){
	
	// build array of what objects to check
    Array list = new Array();
    
	// gDungeon is fetched from this object if it has not been assigned yet.
	if(!gDungeon)
		gDungeon = GetComponent(typeof(Dungeon)) as Dungeon;

	int i = 0;
	// Existing entries are kept and the objectives are appended, so repeated calls add up and
	// duplicates are not removed.
	if(disabledObjsToCheckAtStartup != null)
	{
		for(i = 0; i < disabledObjsToCheckAtStartup.Length; i++)
        list.Add(disabledObjsToCheckAtStartup[i]);
    }
	
	for(i = 0; i < gObjectiveList.Length; i++)
	{
		Debug.Log ("Pushing: " + gObjectiveList[i] + " to the EnemiesAtStartup list");
		list.Add(gObjectiveList[i]);
	}
	
	// The merged list is stored as a plain GameObject array for LoadFromDisabledList.
	disabledObjsToCheckAtStartup = list.ToBuiltin( typeof ( GameObject ) ) as GameObject[];
}

public virtual void LoadFromDisabledList(SaveMessage saveMessage){//this is run near start after EnemiesAtStartup has been run
	

	// Nothing happens until EnemiesAtStartup has filled the list.
	if(disabledObjsToCheckAtStartup == null)
		return;
	
    for (int i = 0; i < disabledObjsToCheckAtStartup.Length; i++) 
    {
    	// Each object is activated before its saver runs. It stays active only if ESEnemySaver
    	// exists and EasyLoad returns true; objects without a saver end up inactive.
    	disabledObjsToCheckAtStartup[i].SetActive(true);
		ESEnemySaver enemySaver = disabledObjsToCheckAtStartup[i].GetComponent( typeof(ESEnemySaver) ) as ESEnemySaver;
		if(enemySaver)
		{
			if(!enemySaver.EasyLoad(saveMessage))
			disabledObjsToCheckAtStartup[i].SetActive(false);
		}
		else
		disabledObjsToCheckAtStartup[i].SetActive(false);
    }	
}
	
	//=================================
	//      PRIVATE FUNCTIONS
	//=================================
	private IEnumerator OpenDoorAfterSeconds(DoorInfo otherDoor){		
		// open close guy's door and select the guy
		Vector3 enemyReference0 = new Vector3(otherDoor.transform.position.x, gEntity.position.y, otherDoor.transform.position.z);
		// Height is removed from the offset, so only the horizontal turn counts. enemyReference0
		// uses the entity's own height, so LookTo turns without tilting.
		Vector3 distance = otherDoor.transform.position - gEntity.position;
		distance.y = 0;
		float angle =  Vector3.Angle(gEntity.forward,distance);
		
		
		// A turn of 15 degrees or more (a door at 90 degrees, for example) takes 0.5 seconds with
		// input blocked; a smaller turn takes 0.1 seconds.
		if(angle >= 15){
			iTween.LookTo(gEntity.gameObject, enemyReference0, 0.5f);
			SetBlockInput(true);
			yield return new WaitForSeconds(0.5f);
		} else {
			iTween.LookTo(gEntity.gameObject, enemyReference0, 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
		
		// After the door opens, enemy sight and fog of war are checked again, input and selection
		// are reset, and then the queue advances.
		otherDoor.OpenDoor(true);
		CheckEnemySight(true);

		CheckFogOfWar();
		SetBlockInput(false);
		ClearSelection();
		
		NextEventFromQueue();
		yield return null;
	}
	
	/// <summary>
	/// This applies only when the selected entity is a hero.
	/// </summary>
	private IEnumerator CheckForDeadTurn(){
		if (gEntity)
		{
			EntityInfo gEntityInfo = (gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo);
			if(gEntityInfo.IsEnemy == false)
			{
				bool bHasAttacked = true;
				// An empty player list leaves bHasAttacked true. The method only waits one second
				// and posts message 248; it does not end the turn itself.
				for (int index = 0; index < gPlayerList.length; index++)
				{
					Transform playerTransform = gPlayerList[index] as Transform;
					EntityInfo playerInfo = playerTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
						if(!playerInfo.HasAttacked())
						bHasAttacked = false;//we've found someone who hasn't attacked
				}
				if(bHasAttacked)
				{
					yield return new WaitForSeconds(1);
					//if dead just keep playing the turn cycle!
					myGUI.AddMessage( DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.DUNGEONMASTER, 248) );
				}
			}
		}
		
		yield return null;
	}
	
	public virtual IEnumerator FinalizeStatusAttack(EntityInfo entityInfo){
	//this process all the customized attack attributes that are still on
		
					//process Fire, Ice & Poison here
		StatusEffect[] tempStatus = entityInfo.GetCurrentStatus().ToBuiltin ( typeof(StatusEffect) ) as StatusEffect[];
		Array tempStatusArray = entityInfo.GetCurrentStatus();
		
		Vector2 fire = new Vector2(0,0);
		Vector2 ice = new Vector2(0,0);
		Vector2 poison = new Vector2(0,0);
		bool bStun = false;
		
		// The loop walks the status snapshot from last to first and sums the damage for each
		// element type. For example, two fire effects whose ModifyDamage x values are 3 and 4 give
		// fire.x 7.
		for ( int index = tempStatus.Length - 1; index >= 0; index--) {
			Vector2 damage = new Vector2(0,0);
			int min;
			int max;
			bool magical = false;
			// Trap status IDs go to ModifyDamage as isTrap, so the target's defense is not taken off.
			if (tempStatus[index].statusID == (int)StatusID.Trap_Ignite || tempStatus[index].statusID == (int)StatusID.Trap_Freeze || tempStatus[index].statusID == (int)StatusID.Trap_Poison )
				magical = true;
			// Only fire, ice and poison roll damage. Any other status, stun included, leaves
			// damage at zero, and stun only sets bStun.
			if (tempStatus[index].statusType == statusEffects.FIRE ||tempStatus[index].statusType == statusEffects.ICE ||tempStatus[index].statusType == statusEffects.POISON ) {
				min = tempStatus[index].minDamage;
				max = tempStatus[index].maxDamage;
				damage = entityInfo.ModifyDamage(min,max,false,magical,!entityInfo.IsEnemy);
			}
			if (tempStatus[index].statusType == statusEffects.FIRE) {
				fire.x += damage.x;
				fire.y += damage.y;
			} else if (tempStatus[index].statusType == statusEffects.ICE) {
				ice.x += damage.x;
				ice.y += damage.y;
			} else if (tempStatus[index].statusType == statusEffects.POISON) {
				poison.x += damage.x;
				poison.y += damage.y;
			} else if (tempStatus[index].statusType == statusEffects.STUN)
				bStun = true;
		}
		
		// Damage applies in this order: fire, then ice, then poison, then stun. Each later step
		// runs only while health is above zero, and only the x component is dealt as damage, while
		// the whole vector goes to the status message.
		if (fire.x > 0 || fire.y > 0) {
			entityInfo.AddOverheadParticle(fire.x.ToString(), new Color(255,177,0) );
			myGUI.AddStatusMessage(entityInfo.stats.entityName, fire, statusEffects.FIRE);
			entityInfo.TakeDamage((int)fire.x,false);
			// bYieldForStatus is raised for the whole wait, and EndTurn polls it before letting
			// the heroes act.
			bYieldForStatus = true;
			yield return new WaitForSeconds(0.5f);
			// The wait re-checks every 0.5 seconds and ends as soon as the entity is destroyed or
			// inactive, so a death cannot hold the loop open.
			while ( !!entityInfo && entityInfo.gameObject.activeSelf && entityInfo.animation.IsPlaying("Got Hit")) {
					yield return new WaitForSeconds(0.5f);
			}
			bYieldForStatus = false;
		}
		if ((ice.x > 0 || ice.y > 0) && entityInfo.getHealth() > 0) {
			entityInfo.AddOverheadParticle(ice.x.ToString(), new Color(0,0,255) );
			myGUI.AddStatusMessage(entityInfo.stats.entityName, ice, statusEffects.ICE);
			entityInfo.TakeDamage((int)ice.x,false);
			bYieldForStatus = true;
			yield return new WaitForSeconds(0.5f);
			while ( !!entityInfo && entityInfo.gameObject.activeSelf && entityInfo.animation.IsPlaying("Got Hit")) {
					yield return new WaitForSeconds(0.5f);
			}
			bYieldForStatus = false;
		}
		if ((poison.x > 0 || poison.y > 0) && entityInfo.getHealth() > 0) {
			entityInfo.AddOverheadParticle(poison.x.ToString(), new Color(195,0,251) );
			myGUI.AddStatusMessage(entityInfo.stats.entityName, poison, statusEffects.POISON);
			entityInfo.TakeDamage((int)poison.x,false);
			bYieldForStatus = true;
			
			yield return new WaitForSeconds(0.5f);
			while ( !!entityInfo && entityInfo.gameObject.activeSelf && entityInfo.animation.IsPlaying("Got Hit")) {
					yield return new WaitForSeconds(0.5f);
			}
			bYieldForStatus = false;
		}
		if (bStun && entityInfo.getHealth() > 0) {
			entityInfo.AddOverheadParticle("Stun!", new Color(255,255,255) );
			myGUI.AddStatusMessage(entityInfo.stats.entityName, new Vector2(0,0), statusEffects.STUN);
			entityInfo.SetStunned(true);
			bYieldForStatus = true;
			yield return new WaitForSeconds(0.5f);
					
			bYieldForStatus = false;
		}
		yield return null;
	}
	
	public virtual IEnumerator EndTurn(){
		
		// Ending a turn during the player's free move does nothing.
		if(bPlayerTurn && bFreeMove)
			yield break;
		
		myGUI.SetAttackEnabled(false,null,null,null,false);
		
		// This list holds the side that just played and is used to call EndTurn on each of its
		// entities.
		Transform[] turnList = (bPlayerTurn ? gPlayerList.ToBuiltin(typeof(Transform)) : gEnemyList.ToBuiltin(typeof(Transform))) as Transform[];
		
		if(bPlayerTurn)
			lastSelectedPlayer = gEntity;
		
		EscortBehavior escortBehavior = gEscort ? gEscort.GetComponent(typeof(EscortBehavior)) as EscortBehavior : null;
		
		//turn ending for everyone of the side that just played
		if(!bEscortTurn)
			{
				// The per-entity EndTurn is skipped when the escort's turn is ending.
				for(int i = 0; i < turnList.Length; i++)
				{
					EntityInfo entInfo = turnList[i].GetComponent(typeof(EntityInfo)) as EntityInfo;
					entInfo.EndTurn();
				}
			}
		
		//determine next up
		if(gEnemyList.length > 0 && !bEscortTurn)
			{
				// Trace: a hero turn ends with an escort present, so bEscortTurn becomes true and
				// bPlayerTurn becomes false, and the escort acts. When the escort ends, only
				// bEscortTurn clears, so the enemies act. With no enemies left, neither flag
				// changes.
				if(escortBehavior && bPlayerTurn)
					bEscortTurn = true;//show escort turn
				bPlayerTurn = !bPlayerTurn;
			}
			else if(gEnemyList.length > 0 && bEscortTurn)
			{
				bEscortTurn = false;
			}
		
		if(!bEscortTurn)
			turnList = (bPlayerTurn ? gPlayerList.ToBuiltin(typeof(Transform)) : gEnemyList.ToBuiltin(typeof(Transform))) as Transform[];
		
		// If no heroes are alive, the turn handoff stops here.
		if(bPlayerTurn && turnList.Length == 0)
			yield break;
			
		if(bPlayerTurn)
		{
			//next up is the players turn
			SetBlockInput(true);
			// bPlayerTurn is held false during the transition and set back to true before a hero
			// is selected.
			bPlayerTurn = false;
			StartCoroutine( setEntity(null, false) );//clean up any enemy unit
			
			yield return new WaitForSeconds(0.7f);
			
			//display "Your Turn" Message
			StartCoroutine( myGUI.YourTurn() );
			while(gPauseGame)
				yield return new WaitForSeconds(0.1f);
			
			myGUI.SetMainHUD(true,true,true);
			
			UpdatePlayerStatusEffects();
			SetBlockInput(true);
			// The loop waits for status effects from UpdatePlayerStatusEffects and for pending
			// deaths, and blocks input again on every tick.
			while(bYieldForStatus || bWaitForDeath)//now waiting for death or status run to wait on
			{
				SetBlockInput(true);
				yield return new WaitForSeconds(0.1f);
			}
			SetBlockInput(true);
			// The list is read again after deaths. The last selected hero is chosen again if still
			// alive; otherwise the first hero in the list is chosen.
			turnList = gPlayerList.ToBuiltin(typeof(Transform)) as Transform[];//the heroes still alive after the deaths
			if(turnList.Length == 0)
				yield break;
			
			int i;
			for(i = 0; i < turnList.Length; i++)
			{
				if(turnList[i] == lastSelectedPlayer)
				break;//found the last selected player that's alive
			}
			if(i >= turnList.Length)
			i = 0;
			
			bPlayerTurn = true;
			
			StartCoroutine( setEntity(turnList[i], true) );

			CheckForFreeMove(true);
			SetBlockInput(false);
		}
		else if(bEscortTurn){//the escort is the next turn up
			myGUI.SetEnemyHUD();
		 	StartCoroutine( setEntity(gEscort, true) );
		}else{//enemies turn
			// The enemy turn waits for pending deaths, then gives control to the first enemy in
			// the list.
			while(bWaitForDeath)
				yield return new WaitForSeconds(0.1f);
			
			myGUI.SetEnemyHUD();
			Debug.LogWarning("Enemy turn: " + turnList[0]);
			StartCoroutine( setEntity(turnList[0], true) );
		}
		
		// The cursor is updated at the end of every path that does not stop early.
		UpdateCursorVisibility();
		yield return null;
	}
	
} // class DM
