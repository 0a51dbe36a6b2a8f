/*
 * Runs a secret door that sits on a tile. Opening it clears the tile's entity and re-enables the
 * path node there. An animated door then gets a zero-size collider; a door without animation is
 * recorded in the dungeon master's dead list and deactivated. A sight-blocking flag hides or shows
 * the door's renderers and its tile's renderer, unless fog of war is on and the tile was not
 * initially visible. The door can never be selected.
 */
using UnityEngine;

[System.Serializable]
public class SecretDoorInfo : DynamicInfo {
	bool gBlockingSight = false;
	public AudioClip crumbleSound;
	public bool bOpen = false;
	Component[] doorRenderers;
	
	virtual public void Awake() {
		// Renderers are cached only once here, so SetTransparency does not reach child renderers
		// added later.
		doorRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
	}
	
	virtual public void EventOpenDoor() {
		OpenDoor();
		// Advances the dungeon master's event queue only after the door has opened.
		gDM.NextEventFromQueue();
	}

	virtual public void OpenDoor() {
		if(animation) animation.Play();

		Transform thisTile = GetTile();
		if(thisTile) {
			bOpen = true;
			TileInfo ti = (TileInfo)thisTile.GetComponent(typeof(TileInfo));
			ti.setEntity(null);
			gDM.EnableNodeAtPosition(thisTile.position, true, 4, null);
			if(animation) {
				BoxCollider boxCol = (BoxCollider)GetComponent(typeof(BoxCollider));
				// The animated door stays active, but its collider is shrunk to no volume.
				if(boxCol) boxCol.size = new Vector3(0, 0, 0);
			}
			else {
				gDM.sDeadList.Push("SecretDoor" + gameObject.name);
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	override public bool OnObjectSelected(bool selectTarget) {
		return false;
	}
	
	virtual public void DisableDoor() {
		gDM.sDeadList.Push("SecretDoor" + gameObject.name);
		gameObject.SetActiveRecursively(false);
		gDM.CheckFogOfWar();
		gDM.CheckEnemySight(true);
		gDM.CreateMoveTileCache();
	}
	
	virtual public void PlayCrumblingDoorSound() {
		audio.volume = PlayerPrefsScript.soundVol;
		if(crumbleSound) audio.PlayOneShot(crumbleSound);
	}
	
	virtual public void SetTransparency() {
		Transform thisTile = GetTile();
		TileInfo thisTileInfo;
		if(thisTile) {
			thisTileInfo = (TileInfo)thisTile.GetComponent(typeof(TileInfo));
			// With fog of war on and a tile that was not initially visible, it returns without
			// touching any renderer.
			if(!thisTileInfo.gInitiallyVisible && PlayerPrefsScript.bFogOfWar) return; 
		}
		Renderer thisRenderer = null;
		for(int i = 0; i < doorRenderers.Length; i++) {
			thisRenderer = (Renderer)doorRenderers[i];
			if (thisRenderer)
				thisRenderer.enabled = !gBlockingSight;
		}
		if(GetTile()) {	
			thisRenderer = (Renderer)GetTile().GetComponent(typeof(Renderer));
			if(thisRenderer) thisRenderer.enabled = !gBlockingSight;
		}
	}

	virtual public void SetBlockingSight(object blockingSight) {
		// The argument must be a boxed bool; any other type throws InvalidCastException.
		gBlockingSight = (bool)blockingSight;
		SetTransparency();		
	}
	
	virtual public bool GetBlockingSight() {
		return gBlockingSight;
	}
}
