/*
 * Represents gold lying on a tile. SpawnGold adds to the amount, parents the pile to the tile and
 * records it through SaveReward, and selecting it credits the gold, saves zero, destroys the
 * object and returns true.
 */
using UnityEngine;

[System.Serializable]
public class DungeonReward : ObjectInfo
{
    public int gRewardAmount = 0;

    public virtual void SpawnGold(TileInfo tileInfo, int amount)
    {
        // gDM is found lazily from the scene object named "Dungeon".
        if (!gDM)
        {
            GameObject dm = GameObject.Find("Dungeon");
            gDM = dm.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
        }
        gRewardAmount += amount;
        transform.parent = tileInfo.transform;
        gDM.SaveReward(tileInfo.gGridPos, gRewardAmount);
    }

    public override bool OnObjectSelected(bool selectTarget)
    {
        if (!gDM)
        {
            GameObject dm = GameObject.Find("Dungeon");
            gDM = dm.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
        }
        // World to grid is (-z/10, x/10), unrounded; e.g. (30, 0, -20) gives (2, 3).
        Transform tileTrans = gDM.getTileAtPosition(new Vector2(-transform.position.z / 10, transform.position.x / 10));
        TileInfo tileInfo = tileTrans.GetComponent(typeof(TileInfo)) as TileInfo;
        // Only a confirmed target on an initially visible tile is picked up; otherwise false is
        // returned.
        if (tileTrans && tileInfo && tileInfo.gInitiallyVisible && selectTarget == true)
        {
            gDM.myGUI.gInventory.AddGold(gRewardAmount);
            string goldAmt = "+" + gRewardAmount + " Gold";
            if (gDM.GetTextManager())
                gDM.GetTextManager().DisplayCombatText(tileTrans, goldAmt, Color.yellow);

            if (tileInfo)
            {
                tileInfo.gReward = null;
                gDM.SaveReward(tileInfo.gGridPos, 0);

                for (int i = 0; i < gDM.sSpawnedRewards.length; i++)
                {
                    if (object.Equals(gDM.sSpawnedRewards[i], tileInfo.gameObject.name))
                    {
                        gDM.sSpawnedRewards.RemoveAt(i);
                        break;
                    }
                }
            }

            gDM.statGoldAccrued += gRewardAmount; //keeping track of gold
            // PlayClipAtPoint plays from its own temporary object, so the sound outlives the
            // immediate destroy.
            AudioSource.PlayClipAtPoint(this.audio.clip, this.transform.position, PlayerPrefsScript.soundVol); //play the gold pickup sound
            DestroyImmediate(this.gameObject);
            return true;
        }
        else
            return false;
    }
}
