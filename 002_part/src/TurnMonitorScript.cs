using UnityEngine;

[System.Serializable]
public class TurnMonitorScript : MonoBehaviour {
		
	public int turnCount;	
	public bool disableAfterEvent;
	public int numTurnsBetweenTrigger;
	public GameObject eventToTrigger;
	
	protected DungeonMaster gDM;

	public void Start () {
		// find our dungeon master object.
		var gameObj = GameObject.Find("Dungeon");
		gDM = gameObj.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		 
		// Turn this off if we've already played this event
		if (PlayerPrefs.GetInt("FirstAttackMonitor" + Application.loadedLevel,1) != -1)
			gameObject.SetActive(true);
		else
		{
			Debug.Log("TurnMonitor - turning off: " + PlayerPrefs.GetInt("FirstAttackMonitor" + Application.loadedLevel,1));
			gameObject.SetActive(false);				
		}
					
		// The default here is 0, not 1. The earlier check used 1 only so that a missing key is not
		// mistaken for -1.
		turnCount = PlayerPrefs.GetInt("FirstAttackMonitor" + Application.loadedLevel,0);		
	}
	
	public virtual void IncrementAttackCount()
	{
		// increment our turn count so we know this count has attacked or not.
		turnCount +=1;
		
		// save this to prefs in case we add new enemies after a battle.
		Debug.Log("TurnMonitor - Increase attack count" + turnCount);
		PlayerPrefs.SetInt("FirstAttackMonitor" + Application.loadedLevel,turnCount);
	
		// With numTurnsBetweenTrigger at 0 or below, this fires on every attack.
		if (turnCount >= numTurnsBetweenTrigger)
		{
			// find our gui object to start the event.
			gDM.AddEventToQueue(gDM.myGUI.gameObject,"BeginEventQueued",eventToTrigger);
			
			// The reset is not written to prefs. Only the next increment stores the new value.
			turnCount = 0; // reset attack count
			
			// Dont' start this event again - ever.
			if (disableAfterEvent)
			{
				// Storing -1 makes Start switch this object off on later loads of the level.
				PlayerPrefs.SetInt("FirstAttackMonitor" + Application.loadedLevel,-1);
				gameObject.active = false; 							
			}
		}
	}

}
