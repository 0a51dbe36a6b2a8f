using UnityEngine;

[System.Serializable]
public class TrophyInfo : ObjectInfo 
{
	public string trophyName;
	public int trophyIndex;
	public int gRewardAmount;
	
	public bool bFoundTrophy;	
	public bool[] bTrophies;
	[HideInInspector] public PlayerPrefsScript playerPrefsScript;
	
   	public virtual void Start()
	{
		Dungeon thisDungeon= null;
		var dungeonGO = GameObject.Find("Dungeon");
		thisDungeon = dungeonGO.GetComponent(typeof(Dungeon)) as Dungeon;
 
 		// set image transparent using HD shader.
		if (thisDungeon.bHdVersion)
		{
			var models = transform.GetComponentsInChildren(typeof(Renderer),true);
			for (var i = 0;i < models.Length; i++)
			{
				(models[i] as Renderer).material.shader = Shader.Find("Transparent/Cutout/Diffuse");
				(models[i] as Renderer).material.color = Color.white; // reset to no alpha.
			}
		}
   	}
	
	/// <summary>
	/// Runs before Start. Assumes the stored array is long enough for trophyIndex; a shorter array
	/// throws here.
	/// </summary>
	public virtual void Awake()
	{
		// check prefs to see if we've already collected this type of trophy
		bTrophies = PlayerPrefsX.GetBoolArray("bTrophies");
		if (bTrophies[trophyIndex])
		  bFoundTrophy = true;
	}
	
// Object Events are used for calling out global events. Custom behavior can be overridden for an individual object, by overriding these functions.


	public override bool OnObjectSelected(bool selectTarget)
	{			

		// Find the current tile for this Entity
		Transform tile;
		if (!gDM)
		{
			var gameObj = GameObject.Find("Dungeon");
			gDM = gameObj.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		}
		
		// World to grid: row is -z/10 and column is x/10, each rounded. For example, a position of
		// x=35, z=-20 gives row 2, column 4 (3.5 rounds to even).
		tile = gDM.getTileAtPosition(new Vector2(System.Int32.Parse(Mathf.Round(-transform.position.z/ 10).ToString()),System.Int32.Parse(Mathf.Round(transform.position.x/10).ToString())));
		if (tile)
		{
			// record in prefs I found this type of item
			bTrophies = PlayerPrefsX.GetBoolArray("bTrophies");
			bTrophies[trophyIndex] = true; // save to prefs based on index.
			PlayerPrefsX.SetBoolArray("bTrophies",bTrophies);
			
			// display a message here - you found a trophy, then a second one showing the new total like score update.
			string trophyMsg = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FLOAT_TEXT,239);
			if (gDM.GetTextManager())
				gDM.GetTextManager().DisplayCombatText(tile, trophyMsg, Color.yellow );
			
			// see how many the user has found
			int foundTrophies = 0;
			// Counts only the first 25 slots, so the stored array must hold at least 25 entries.
			for (var i = 0; i < 25; i++)
			{
				if (bTrophies[i])
				  foundTrophies++;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Debug.Log("Found " + foundTrophies + " trophies");
				// Each count reports one step of an achievement. A count of 1 completes Mega
				// outright, and counts 2 to 25 advance the later tiers. The same count can be
				// reached again by picking up a duplicate, which simply re-reports that step.
				switch (foundTrophies)
				{
				   	// Super Trophy Hunter - 25, 50, 75, 100
					case 1: GameCenterBinding.reportAchievement("Mega_Trophy_Hunter", 100f); break;
					case 2: GameCenterBinding.reportAchievement("Super_Trophy_Hunter", 25f); break;
					case 3: GameCenterBinding.reportAchievement("Super_Trophy_Hunter", 50f); break;
					case 4: GameCenterBinding.reportAchievement("Super_Trophy_Hunter", 75f); break;
					case 5: GameCenterBinding.reportAchievement("Super_Trophy_Hunter", 100f); break;
				   	// Ultra Trophy Hunter - 20, 40, 60, 80, 100
					case 6: GameCenterBinding.reportAchievement("Ultra_Trophy_Hunter", 20f); break;
					case 7: GameCenterBinding.reportAchievement("Ultra_Trophy_Hunter", 40f); break;
					case 8: GameCenterBinding.reportAchievement("Ultra_Trophy_Hunter", 60f); break;
					case 9: GameCenterBinding.reportAchievement("Ultra_Trophy_Hunter", 80f); break;
					case 10: GameCenterBinding.reportAchievement("Ultra_Trophy_Hunter", 100f);break;
				   	// Extra Trophy Hunter - 20, 40, 60, 80, 100
					case 11: GameCenterBinding.reportAchievement("Extra_Trophy_Hunter", 20f);break;
					case 12: GameCenterBinding.reportAchievement("Extra_Trophy_Hunter", 40f);break;
					case 13: GameCenterBinding.reportAchievement("Extra_Trophy_Hunter", 60f);break;
					case 14: GameCenterBinding.reportAchievement("Extra_Trophy_Hunter", 80f);break;
					case 15: GameCenterBinding.reportAchievement("Extra_Trophy_Hunter", 100f); break;
					// Dungeon_Crawler - 10 through 100
					case 16: GameCenterBinding.reportAchievement("Dungeon_Crawler", 10f); break;
					case 17: GameCenterBinding.reportAchievement("Dungeon_Crawler", 20f); break;
					case 18: GameCenterBinding.reportAchievement("Dungeon_Crawler", 30f); break;
					case 19: GameCenterBinding.reportAchievement("Dungeon_Crawler", 40f); break;
					case 20: GameCenterBinding.reportAchievement("Dungeon_Crawler", 50f); break;
					case 21: GameCenterBinding.reportAchievement("Dungeon_Crawler", 60f); break;
					case 22: GameCenterBinding.reportAchievement("Dungeon_Crawler", 70f); break;
					case 23: GameCenterBinding.reportAchievement("Dungeon_Crawler", 80f); break;
					case 24: GameCenterBinding.reportAchievement("Dungeon_Crawler", 90f); break;
					case 25: GameCenterBinding.reportAchievement("Dungeon_Crawler", 100f); break;
				} // end switch
			} // end iPhonePlatform		
							
			// notify user of trophy found.
			var message = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FLOAT_TEXT,238) + " " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.TROPHY_NAMES,trophyIndex);
			gDM.myGUI.RegularNotification(message,true);

			// play collect sound once, but after our message queue.					
			AudioSource.PlayClipAtPoint(audio.clip,  transform.position, PlayerPrefsScript.soundVol);
		}
		// Deactivated even when no tile was found, so the pickup always disappears after one
		// selection.
		gameObject.SetActiveRecursively(false);
		return true;		
	}
}
