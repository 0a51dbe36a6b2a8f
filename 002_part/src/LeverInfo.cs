/*
 * A lever that passes selection on to its linked tile, returning false when no tile is linked.
 */
using System;
using UnityEngine;

[Serializable]
public class LeverInfo : ObjectInfo
{
    public TileInfo linkedTile;
    [HideInInspector]
    public string linkedTileName;
    public override bool OnObjectSelected(bool selectTarget)
    {
        Debug.Log("Clicked on Lever!");
        return (linkedTile != null) && linkedTile.OnObjectSelected(selectTarget);
    }
}
