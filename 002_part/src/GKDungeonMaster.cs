using UnityEngine;

/// <summary>
/// The dungeon master of the goblin king's level, whose goblin pool EventSequence moves out of
/// view during cutscenes.
/// </summary>
[System.Serializable]
public class GKDungeonMaster : DungeonMaster
{
}
