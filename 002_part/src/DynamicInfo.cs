/*
 * Keeps a movable object's grid position and its tile in step. setPosition turns world coordinates
 * into grid coordinates, unregisters the object from its old tile and registers it on the new one.
 * gTile caches that tile for GetTile and SetTile.
 */
using UnityEngine;

[System.Serializable]
public class DynamicInfo : ObjectInfo
{
    public string objectName;
    public int objectNameID;
    public int portraitIndex;
    public bool showThroughStatic;
    protected Transform gTile;

    public DynamicInfo()
    {
        objectName = "Name";
        objectNameID = -1;
    }

    public override void setPosition(Vector3 objPos)
    {
        // Rounding absorbs float error: world (29.8, 0, -40.3) gives round(4.03) = 4 and
        // round(2.98) = 3, so grid (4, 3).
        setPosition(new Vector2(
            (float)Mathf.Round(-objPos.z / 10),
            (float)Mathf.Round(objPos.x / 10)));//in case of conversion errors from float to int, we use round
    }

    public override void setPosition(Vector2 gridPos)
    {
        Transform tile = null;
        TileInfo tInfo = null;
        DoorInfo doorInfo = this.GetComponent(typeof(DoorInfo)) as DoorInfo;
        TrapInfo trap = this.GetComponent(typeof(TrapInfo)) as TrapInfo;
        // The same cell is ignored unless bInitialSetup is set, which lets objects register during
        // setup.
        if (gridPos == gGridPos && !gDM.bInitialSetup)
        {
            Debug.LogWarning("gridPos is the same as recorded gGridPos - aborting setPosition!");
            return;
        }
        if (gDM)
        {
            tile = gDM.getTileAtPosition(gGridPos);
            if (tile)
            {
                gTile = null;
                tInfo = tile.GetComponent(typeof(TileInfo)) as TileInfo;
                // The old tile is cleared only if it still points at this object, and an open door
                // stays registered there.
                if (tInfo && tInfo.gEntity && (tInfo.gEntity == this.transform))
                {
                    if (!doorInfo || !doorInfo.bOpen)
                        tInfo.setEntity(null);
                }
            }
        }
        gGridPos = gridPos;
        bool isSettable = true;
        EntityInfo eInfo = this.GetComponent(typeof(EntityInfo)) as EntityInfo;
        // A dead entity still records the new gGridPos but joins no tile, so gTile stays null when
        // the old tile was found.
        if (eInfo && eInfo.getHealth() <= 0)
        {
            isSettable = false;
        }
        if (gDM)
        {
            if (isSettable)
            {//all children of DynamicInfo do not want to reaffix their references to dead entities
                tile = gDM.getTileAtPosition(gGridPos);
                if (tile)
                {
                    gTile = tile;
                    tInfo = tile.GetComponent(typeof(TileInfo)) as TileInfo;
                    // Open doors and traps never become the tile's entity, so they leave the cell
                    // free.
                    if (!doorInfo || !doorInfo.bOpen)
                        if (!trap)
                            tInfo.setEntity(this.transform);
                }
            }
        }
    }

    public virtual void SetTile(Transform thisTile)
    {
        gTile = thisTile;
    }

    public virtual Transform GetTile()
    {
        return gTile;
    }

    public override bool OnObjectSelected(bool selectTarget)
    {
        if (gDM != null)
        {
            Transform tileTrans = gDM.getTileAtPosition(gGridPos);
            if (tileTrans != null)
            {
                TileInfo tileInfo = tileTrans.GetComponent(typeof(TileInfo)) as TileInfo;
                // Only a confirmed target on an initially visible tile reaches SelectTile, whose
                // result is returned; every other case gives false.
                if (tileInfo && tileInfo.gInitiallyVisible)
                {
                    if (selectTarget)
                    {
                        return gDM.SelectTile(tileTrans, this.transform);
                    }
                }
            }
        }
        return false;
    }
}
