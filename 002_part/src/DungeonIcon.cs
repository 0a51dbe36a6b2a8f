/*
 * Lets a dungeon icon object hold the item it stands for at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class DungeonIcon : MonoBehaviour
{
	[NonSerialized]
	public DungeonItem gItem;
}
