/*
 * Plain serializable data pairing an open flag with secret-door walls.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ArenaWalls 
{
	public bool open;
	public SecretDoorInfo[] walls;
}
