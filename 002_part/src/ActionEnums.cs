/*
 * Declares the kinds of step that event sequences are built from: a category enum, plus one enum
 * each for actor, camera, miscellaneous and tutorial steps. No member sets a value, so each takes
 * its zero-based position, and inserting or reordering members renumbers every later one.
 */
using UnityEngine;

	// ENUMS FOR EVENTS
	
	public enum ACTOR_ACTIONS
	{
		LOCATION,
		WALK_TO,
		PLAY_ANIMATION,
		TURN_ACTORS_ON,
		TURN_ACTORS_OFF
	}
	
	public enum CAMERA_ACTIONS
	{
		LOCATION,
		PLAY_ANIMATION,
		CAMERA_FADE_IN,
		CAMERA_FADE_OUT,
		DISABLE_CUTSCENECAMERA,
		ENABLE_CUTSCENECAMERA,
		SET_CAMERATARGET,
		SHAKE_CAM,
	}
	
	public enum MISC_ACTIONS
	{
		SELECT_TILE,
		SHOW_POINTER,
		TURN_HUD,
		ACTIVATE_PLAYER,
		MOVE_PLAYER_AND_SET_POS,
		INSTANTIATE_OBJECT,
		CREATE_MESSAGE,
		FADE_TEXT,
		PLAY_MUSIC,
		MOVE_OBJECT,
		QUIT_LEVEL,
		PAUSE_DM,
		END_LEVEL,
		TOGGLE_OBJ_ENABLE,
		SET_TEXT,
		SHOW_TEXT,
		NEXT_EVENTSEQUENCE,
		PLAY_SOUND,
		SET_SKIP,
		NEXT_EVENTSEQUENCE_FRONT,
		HIDE_WALLS,
		ENABLE_GROUP_MOVE,
		/// <summary>
		/// PLAY_ANIMATION is 22 here, 2 in ACTOR_ACTIONS and 1 in CAMERA_ACTIONS, so raw numbers
		/// mean nothing across these enums.
		/// </summary>
		PLAY_ANIMATION,
		TOGGLE_RESET_ON_DEATH
	}

	public enum SEQUENCE_TYPES
	{
		ACTOR_ACTION,
		CAMERA_ACTION,
		CONVERSATION,
		NOTIFICATION,
		MISC_ACTION,
		TUTORIAL_ACTION
	}
	
	public enum TUTORIAL_ACTIONS
	{
		WAIT_FOR_ROTATE,
		WAIT_FOR_ZOOM,
		WAIT_FOR_FIRE1,
		WAIT_FOR_END_TURN,
		WAIT_FOR_INVENTORY,
		WAIT_FOR_CHANGE_PLAYERS,
		WAIT_FOR_SELECT,
		WAIT_FOR_SELECTION,
		WAIT_FOR_CONFIRMATION,
		MESSAGE,
		BOBBING_ARROW,
		DISMISS_ARROW,
		WAIT_FOR_PLAYER_TURN,
		WAIT_FOR_ATTACK,
		WAIT_FOR_CHANGE_ABILITY,
	}
