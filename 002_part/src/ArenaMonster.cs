/*
 * Serializable record for one arena monster: transform, ranged flag, point value.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaMonster
{
	public Transform monster;

	public bool ranged;

	public int pointValue;
}
