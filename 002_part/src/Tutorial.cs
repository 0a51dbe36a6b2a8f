using UnityEngine;
using System.Collections;



[System.Serializable]
public class Tutorial : DungeonMaster 
{
	public DungeonMaster gDM;
	private EventSequence curEventSequence;
	private GameObject gTargetObject;
	public bool bContinueEventOnSelection;
	public bool bContinueEventOnAttack;
	public bool bContinueOnEndTurn;
	public bool bContinueEventOnOpenChest;
	public bool bContinueEventOnOpenDoor;
   	
	public override void Start()
	{
	    // The path scan has to run before nodes are enabled, since the highlight calls below work
	    // on the scanned grid.
	    ScanPath();

		int i;
		Vector3 gridPos;				
		
		// Enable any interactable nodes - so they light up with finger features.		
		EntityInfo entityInfo = null;
		for (i = 0; i < gPlayerList.length; i++)
		{
			var tempGet = gPlayerList[i] as Transform;
			entityInfo = tempGet.GetComponent(typeof(EntityInfo)) as EntityInfo;
			gridPos = entityInfo.GetTile().transform.position; 
			EnableNodeAtPosition(gridPos, false, 4, entityInfo); 	 // select already hi-lights within this function.							
		}
		
		for (i = 0; i < gEnemyList.length; i++)
		{
			var tempGet2 = gEnemyList[i] as Transform;
			entityInfo = tempGet2.GetComponent(typeof(EntityInfo)) as EntityInfo;
			gridPos = entityInfo.GetTile().transform.position; 
			EnableNodeAtPosition(gridPos, false, 4, entityInfo); 	 // select already hi-lights within this function.
			 
			 // add any dynamic tiles and attack areas
			EnemyBehavior myEnemy = tempGet2.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
			// Marks chests and attackable players as targets, so that they light up too.
			if (myEnemy) myEnemy.CheckEnemyTargets(gPlayerList.ToBuiltin(typeof(Transform)) as Transform[] ,false); // test for chests, and attackable enemies.						
		}	

		for (i = 0; i < gChestList.length; i++)
		{
			var tempGet3 = gChestList[i] as DynamicInfo;
			gridPos = tempGet3.GetTile().transform.position; 
			EnableNodeAtPosition(gridPos, false, 4, null); // select already hi-lights within this function. 						
		}		
		
		for (i = 0; i < gDoorList.length; i++)
		{
			var tempGet4 = gDoorList[i] as DynamicInfo;
			gridPos = tempGet4.GetTile().transform.position; 
			EnableNodeAtPosition(gridPos, false, 4, null); // select already hi-lights within this function.					
		}	

		CheckForFreeMove(false);
		
		// this will move the camera, and highlight the character
		if (gPlayerList.length > 0)
		  StartCoroutine(setEntity(gPlayerList[0] as Transform,false));

		// quick start battle from playerprefs if in testing mode.
		if (eventAtStart)
		{
		   if (!gameWasLoaded)
		     myGUI.BeginEvent(eventToTrigger);
		}
	}
	

	// Returns false for a cancelation... Else returns true.
	public override bool SelectTile(Transform thisTile, Transform targetObj)
	{
	  var didFunction = false;;
	  
	  // check for event sequence conditions.			
		if ((gTargetObject && targetObj == gTargetObject.transform)  || (!bContinueEventOnSelection 
		|| bContinueEventOnOpenDoor)) // continue always unless we're waiting on a door.
		{		
			didFunction = base.SelectTile(thisTile,targetObj);// continue with normal movement.
			// Chest and attack steps advance from LootChest and FinalizeAttack instead, so they
			// are not advanced twice here.
			if ((bContinueEventOnSelection && !bContinueEventOnAttack
				&& !bContinueEventOnOpenChest) || bContinueEventOnOpenDoor) // if event chest/door event is used, do pauses after
    			curEventSequence.ContinueEvent();					
		}
		else // display error message
		{
			Debug.Log("Didn't click where you were supposed to, creating message!");
			myGUI.AddMessage(curEventSequence.thisSequence.tutorialSequence.message);
		}
			return didFunction;			
	}
	
	
	// Move between entities cyclically.
	public override void cycleEntity(bool next)
	{		
		var entityList = gEnemyList.ToBuiltin(typeof(Transform)) as Transform[];
		if (!bPlayerTurn) entityList = gEnemyList.ToBuiltin(typeof(Transform)) as Transform[];
		else entityList = gPlayerList.ToBuiltin(typeof(Transform)) as Transform[];
				
		var length = entityList.Length;

    	if (bGameOver) return;

		
		// Ignore if we're already dead or it is no one.
		if (!gEntity || length <= 1)
		{			
			if (!bPlayerTurn)	
				StartCoroutine(EndTurn());
			return;	
		}
		
		// Find the current entity.
		var currentIndex = 0;
		for (currentIndex = 0; currentIndex < entityList.Length; currentIndex++)
		  if (entityList[currentIndex] == gEntity) break;
				
		if (currentIndex >= length) // index out of bounds.
		  return;
		  
		// Increment the index.
		if (next) 
		{
			currentIndex = ++currentIndex % length;
			// auto-next turn
			if (!bPlayerTurn && currentIndex == 0)
			{
			  StartCoroutine(EndTurn());
			  return;
			}
			
		}	
		else		
			currentIndex = (currentIndex + length - 1) % length;			
		
		StartCoroutine(setEntity(entityList[currentIndex], true));
		// check for event sequence condition.
		if (curEventSequence)
		{
	 	EntityInfo targetBuddy = curEventSequence.thisSequence.tutorialSequence.@object.GetComponent(typeof(EntityInfo)) as EntityInfo;
	    Debug.Log("currentIndex: " + currentIndex + " waiting for: " + curEventSequence.thisSequence.tutorialSequence.@object.name);
		curEventSequence.ContinueEvent();	
		}
   	}
   	
  	public override IEnumerator EndTurn()
	{		
		// Ending the turn cancels any pending selection gate, so the first selection next turn is
		// not blocked.
		bContinueEventOnSelection = false;
		
        var targetList = gEnemyList.ToBuiltin(typeof(Transform)) as Transform[];			
		if (bPlayerTurn)
 		  targetList = gPlayerList.ToBuiltin(typeof(Transform)) as Transform[];
	   	 		 		
		for (var i = 0; i < targetList.Length; i++)  
		{// stop our attacking player's animation and turn off attack box.
		   EntityInfo theirInfo = targetList[i].GetComponent(typeof(EntityInfo)) as EntityInfo;
		   theirInfo.EndTurn();	   		
		}			

		// don't end the turn if we don't have any guys left in the list! - chest or non-hostiles.
		if (gEnemyList.length > 0)
			bPlayerTurn = !bPlayerTurn; // Swap Turns

		// Update Playerlist and EnemyList
		if (bPlayerTurn)
			targetList = gPlayerList.ToBuiltin(typeof(Transform)) as Transform[];	
		else
			targetList = gEnemyList.ToBuiltin(typeof(Transform)) as Transform[];	
		
		if (bPlayerTurn) 
		{
			// Cleared during the wait so that player input is ignored until the HUD is back.
			bPlayerTurn = false;
			yield return new WaitForSeconds(0.7f);			
			myGUI.SetMainHUD(true,true,true);
			// Selects the player at index 2, or the last member when the tutorial party is
			// smaller.
			StartCoroutine(setEntity(targetList[Mathf.Min(2, targetList.Length - 1)],true));					
			bPlayerTurn = true;		
		}
		else
		{
		    myGUI.SetEnemyHUD();
		    base.Update();
		    StartCoroutine(setEntity(targetList[0],true));		    
  		}		
		
	  // continue turn event if option is active
		if (bContinueOnEndTurn && bPlayerTurn) 
		{
		  curEventSequence.ContinueEvent();
		}
	}
	
	public virtual void SetTargetObject(GameObject targetObj)
	{
	  gTargetObject = targetObj;
	}
	
	public virtual void SetActiveEventSequence(EventSequence targetEvent)
	{
	  // Any new step, or a null one, resets the selection gate. Only a real sequence turns it back
	  // on.
	  bContinueEventOnSelection = false;

	  if (targetEvent)
	  {
  	  	curEventSequence = targetEvent;
	  	bContinueEventOnSelection = true;
  	  }
	}
	
	
	public override void FinalizeAttack(Transform targetObj)
	{
	  // turn is sequenced in next event, so can't go get the next guy's stuff yet, until we resume from the attack animation event.
	  base.FinalizeAttack(targetObj);
	  
  	  if (bContinueEventOnAttack) // this prevents our GUI from getting blocked.
  	  {
  	  	// Pauses the game so the tutorial step takes over before the next entity's turn.
  	  	gPauseGame = true;
  	  	curEventSequence.ContinueEvent();
  	  }
	}
	
	
	public override void LootChest(ChestInfo otherChest)
	{	  
 		ChestInfo chest = gOther.GetComponent(typeof(ChestInfo)) as ChestInfo;
		Transform tile = null;
		// The popup has to be opened before the chest is deactivated, because it reads the chest's
		// reward values.
		myGUI.ToggleLootPopup(chest); // gives us a value here for reward amounts.
			
		tile = chest.GetTile();
		if (tile)
		{	
		  TileInfo tileInfo = tile.GetComponent(typeof(TileInfo)) as TileInfo;
		  // Frees the tile so it can be walked on again.
		  tileInfo.setEntity(null);	
		  EnableNodeAtPosition(tile.position,true, 5, null); // select tile too
		  gOther.gameObject.SetActiveRecursively(false);
		}

		// clean up gui
		gSelection = null;
		gOther = null;
		drawMovePath(null);
		// Clears the input block that was set while the chest was open.
		gBlockInput = false; 
		
		if (bContinueEventOnOpenChest) // this prevents our GUI from getting blocked.
  	  	{
  	  		gPauseGame = true;
  	  		curEventSequence.ContinueEvent();
  	  	}		
	}
	
	
	// calls from start button... canceles out current tutorial object.
	public virtual void  EndEvent()
	{
	  iTween.Stop(); // Stop arrows and diamond.
	  if (curEventSequence)
	    curEventSequence.NextEvent(false,true);
	}
		
 
}
