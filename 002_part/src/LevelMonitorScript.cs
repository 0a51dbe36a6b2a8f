/*
 * Caches the dungeon's DungeonMaster. On LevelUpAegon it queues a call to BeginEventQueued on the
 * GUI object, passing eventToTrigger.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelMonitorScript : MonoBehaviour
{
    public bool disableAfterEvent;
    public GameObject eventToTrigger;
    protected DungeonMaster gDM;
    public virtual void Start()
    {
        GameObject dungeon = GameObject.Find("Dungeon");
        gDM = ((dungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster));
    }

    public virtual void LevelUpAegon()
    {
        gDM.AddEventToQueue(gDM.myGUI.gameObject, "BeginEventQueued", eventToTrigger);
        // With disableAfterEvent set, the object deactivates, so the event fires only once.
        if (disableAfterEvent) gameObject.active = false;
    }
}
