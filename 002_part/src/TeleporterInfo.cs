using UnityEngine;

/// <summary>
/// The "Teleporter" child of a teleport trigger. TriggerInfo queues ActivateTeleporter with the
/// destination tile, then DungeonMaster.Teleport, which moves the entity.
/// </summary>
[System.Serializable]
public class TeleporterInfo : MonoBehaviour
{
	/// <summary>
	/// Plays the teleporter's effect and hands on to the next queued event, the move itself.
	/// </summary>
	public virtual void ActivateTeleporter(Transform teleportLocation)
	{
		if (animation)
			animation.Play();
		GameObject dungeon = GameObject.Find("Dungeon");
		DungeonMaster gDM = dungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		gDM.NextEventFromQueue();
	}
}
