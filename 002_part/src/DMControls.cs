using UnityEngine;

	/// <summary>
	/// The inputs a tutorial step waits for (EventSequence.ProcessInput). DungeonGUI.CheckValidInput
	/// passes an EVENT_KEYS value as int, so each control has the value of its key. Confirm is the
	/// selection of the awaited target (ActionEvent.EventCodes.ATTACKTARGET).
	/// </summary>
	public enum DMControls
	{
		RotateLeft = (int)EVENT_KEYS.ROTATE,
		ZoomCam = (int)EVENT_KEYS.ZOOM,
		LeftMouse = (int)EVENT_KEYS.SELECT,
		EndTurn = (int)EVENT_KEYS.END_TURN,
		ChangeCharacter = (int)EVENT_KEYS.CHANGE_PLAYERS,
		Inventory = (int)EVENT_KEYS.INVENTORY,
		NextAbility = (int)EVENT_KEYS.CHANGE_ABILITY,
		Confirm = (int)EVENT_KEYS.SELECTED,
		SkipEventSequence = (int)EVENT_KEYS.PLAYER_TURN,
	}
