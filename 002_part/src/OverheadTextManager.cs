using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of overhead combat texts that grows by one whenever all texts are busy and never shrinks.
/// </summary>
[System.Serializable]
public class OverheadTextManager : MonoBehaviour {
	private Camera gRenderCamera;		// Camera to draw text
	private DungeonMaster gDM;
	private OverheadTextScript[] gOverheadTextPool = new OverheadTextScript[0];		// Text pool
	
	public GameObject textPrefab;
	
	void Awake () {
		// Grab DungeonMaster for linking purposes
		GameObject dungeon = GameObject.Find("Dungeon");
		if(dungeon) {
			gDM = dungeon.GetComponent<DungeonMaster>();
			if(gDM)
				gDM.SetTextManager(this);
		}
		
		// Grab render camera and text box for drawing
		gRenderCamera = camera;
	}
	
	void LateUpdate () {
		OverheadTextScript curText = null;
		
		int i;
		// Empty pool slots are skipped.
		for(i=0; i<gOverheadTextPool.Length; i++) {
			curText = gOverheadTextPool[i];
			if(curText && curText.IsActive())
				curText.UpdateText();
		}
	}
	
	public void DisplayCombatText(Transform combatObject, string combatText, Color combatColor) {
		// First Retrieve an unused Overhead Text Script
		OverheadTextScript curText = null;
		int freeIndex;
		// The loop stops at the first idle entry; if none is idle, curText is left as the last,
		// still active entry.
		for(freeIndex=0; freeIndex<gOverheadTextPool.Length; freeIndex++) {
			curText = gOverheadTextPool[freeIndex];
			if(!curText.IsActive())
				break;
		}
			
		// It's occupied, no free overhead text.  Create one, then return that.
		if(!curText || curText.IsActive()) {
			GameObject newText = (GameObject)Instantiate(textPrefab);
			newText.transform.name = "OverheadText";
			
			curText = newText.GetComponent<OverheadTextScript>();
			curText.SetManager(this, gRenderCamera);	// Let the script know its parent
			
			// Add Text to Pool
			List<OverheadTextScript> overheadArray = new List<OverheadTextScript>(gOverheadTextPool);
			overheadArray.Add(curText);
			gOverheadTextPool = overheadArray.ToArray();
		}
		
		// Set the new text properties
		SpriteText curSpriteText = curText.GetComponent<SpriteText>();
		// The base colour is white; the combatColor prefix colours the actual text.
		curSpriteText.Color = Color.white;
		curSpriteText.Text = combatColor + combatText;
		// Parenting to the combat object lets UpdateText follow it; deactivation moves the text
		// back under the manager.
		curSpriteText.transform.parent = combatObject;
		
		// Finally, activate the overhead text.
		curText.ActivateText(true);
	}
	
}
