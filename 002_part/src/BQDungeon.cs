/*
 * Runs the base Dungeon setup, then turns fog of war off through the static PlayerPrefsScript
 * flag.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class BQDungeon : Dungeon {
	public override void Awake ()
	{
		base.Awake();
		
		PlayerPrefsScript.bFogOfWar = false;
	}
}
