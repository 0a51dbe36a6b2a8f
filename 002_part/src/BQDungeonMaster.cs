/*
 * Overrides the gold-drop check with an empty body, so the check does nothing here.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class BQDungeonMaster : DungeonMaster {
	public override void  CheckForGoldDrop (EntityInfo entityInfo)
	{
    }
}
