/*
 * A lootable chest on the dungeon grid. LootChest is a one-time latch, and GDMLootChest queues the
 * "LootChest" event on the DungeonMaster, plus the chest's own event sequence if one is set.
 * setPosition moves the chest between tiles: it releases the old tile, registers on the new one
 * and absorbs any gold reward lying there.
 */
using UnityEngine;
 
[System.Serializable]
public class ChestInfo : DynamicInfo {

	public int goldAmount = 0;
	
	public DungeonItem[] lootInfo;
	
	public GameObject eventSequence = null;
	
	private bool bLooted = false;
	
	public virtual void  Start (){
	}
	
	/// <summary>
	/// Returns true only on the first call and false on every later call, so a caller can hand out
	/// goldAmount and lootInfo just once.
	/// </summary>
	public virtual bool LootChest()
	{
		
		bool bHandled = false;
		if (!bLooted)
		{
			bLooted = true;
			bHandled = true;	
		}
		
		return bHandled;
	}
	
	public virtual bool IsLooted()
	{
		return bLooted;
	}
	
	public virtual void GDMLootChest()
	{
		gDM.AddEventToQueue(gDM.gameObject, "LootChest", this);
		if (eventSequence)
		{
			gDM.AddEventToQueue(gDM.gameObject, "BeginEventQueued", eventSequence);
		}

	}
	
	public virtual void PlayOpenSound()
	{
		// The volume is set from the sound preference just before playing, so changes made in
		// settings apply to the next open.
		audio.volume = PlayerPrefsScript.soundVol;
		audio.Play();
	}
	
	public override void setPosition( Vector2  gridPos )
	{
		Transform tempTile = null;
		TileInfo tempInfo= null;
		if (gDM)
		{
			// gGridPos still holds the old position at this point, so this clears the tile being
			// left.
			tempTile = gDM.getTileAtPosition(gGridPos);
			if (tempTile)
			{
				gTile = null;
				tempInfo= tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
				tempInfo.setEntity(null);
			}
		}
		gGridPos = gridPos;
		if (gDM)
		{
			tempTile = gDM.getTileAtPosition(gGridPos);
			if (tempTile)
			{
				gTile = tempTile;
				tempInfo= tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
				tempInfo.setEntity(GetComponent(typeof(Transform)) as Transform);
				
				Debug.Log("Chest " + gameObject.name + " is being set to: " + tempTile);
				// A reward on the destination tile is merged into the chest: goldAmount 50 on a
				// tile rewarding 20 becomes 70, the reward object is destroyed and the tile's
				// saved reward is set to 0.
				if (tempInfo.gReward)
				{
					goldAmount += tempInfo.gReward.gRewardAmount;
					DestroyImmediate(tempInfo.gReward.gameObject);
					gDM.SaveReward(tempInfo.gGridPos, 0);
				}
			}
		}
	}
}
