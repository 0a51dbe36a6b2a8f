using UnityEngine;

/// <summary>
/// Input codes that game actions send to the running event sequence.
/// </summary>
public class ActionEvent
{
	public static class EventCodes
	{
		/// <summary>
		/// The awaited target was picked (DungeonMaster.SelectTile); the tutorial takes it as
		/// its Confirm input.
		/// </summary>
		public const int ATTACKTARGET = (int)DMControls.Confirm;
	}
}
