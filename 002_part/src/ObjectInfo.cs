using UnityEngine;

[System.Serializable]
public class ObjectInfo : MonoBehaviour {

	[HideInInspector] public Vector2 gGridPos;
	[HideInInspector] public DungeonMaster gDM;
	[HideInInspector] public Dungeon gDungeon;
	[HideInInspector] public bool gInitiallyVisible = false;
	
	// Sets position based on position within world space
	public virtual void setPosition(Vector3 objPos) {
		// Tiles are 10 world units apart: the row is -z/10 and the column is x/10, rounded, e.g.
		// x=20, z=-30 gives (3, 2).
		setPosition(new Vector2((int)Mathf.Round(-objPos.z / 10), (int)Mathf.Round(objPos.x / 10)));
	}
	
	// Sets position based on position within grid
	public virtual void setPosition(Vector2 gridPos) {
		gGridPos = gridPos;
	}
	
	// Gets position
	public Vector2 getPosition() {
		return gGridPos;
	}
	
	// Sets DM
	public void setDM(DungeonMaster DM, Dungeon Dungeon) {
		gDM = DM;
		gDungeon = Dungeon;
	}
	
	// Gets obj DM
	public DungeonMaster getDM() {
		return gDM;
	}

	/// <summary>
	/// Hands selection to the tile's TileInfo. Without one, the tile is selected only when
	/// selectTarget is true. It returns false when there is no DM or no tile.
	/// </summary>
	public virtual bool OnObjectSelected(bool selectTarget) {
		Transform target;
		
		if(gDM != null) {
			target = gDM.getTileAtPosition(gGridPos);
			
			if(target != null) {
				TileInfo tileData = target.GetComponent<TileInfo>();
				
				if(tileData) {
					return tileData.OnObjectSelected(selectTarget);
				}
				else {
					if(selectTarget) {
						return gDM.SelectTile(target, null);
					}
				}
			}
		}
		
		return false;
	}
	
	public void FinalizeRangedAttack(Transform attackTarget) {
		if(gDM)
		gDM.FinalizeAttack(attackTarget);
	}
	
	// A floor tile or wall: finds the dungeon and takes its grid position (column x/10, row -z/10) from where it stands.
	protected void PlaceInDungeon() {
		GameObject dungeonObject = GameObject.Find("Dungeon");
		setDM(dungeonObject.GetComponent(typeof(DungeonMaster)) as DungeonMaster, dungeonObject.GetComponent(typeof(Dungeon)) as Dungeon);
		setPosition(new Vector2(Mathf.Round(transform.position.x / 10), Mathf.Round(-transform.position.z / 10)));
	}
	
}
