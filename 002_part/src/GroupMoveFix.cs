/*
 * Sets the DungeonMaster's allowGroupMove back to true whenever this component is disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class GroupMoveFix : MonoBehaviour
{
    private DungeonMaster gDM;
    public virtual void Awake()
    {
        GameObject dungeon = GameObject.Find("Dungeon");
        gDM = ((dungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster));
    }

    public virtual void OnDisable()
    {
        gDM.allowGroupMove = true;
    }
}
