/*
 * Collects the dungeon game's shared enumerations: directions and wall facings, enemy behaviour,
 * input devices, map layers, save and load modes, items, potions, status effects and trigger
 * kinds. Each member takes its implicit zero-based position as its value, so adding members
 * anywhere but the end renumbers the ones after it.
 */
using UnityEngine;

	public enum DIRECTIONS
	{
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}

	public enum EnemyStates
	{
		Initial,
		Inactive,
		Patrol,
		Pursue
	}
	
	public enum ControllerTypes
	{
		XBOX,
		Sony,
		OUYA,
		NVIDIA,
	}
	
	public enum DeviceTypes
	{
		PC,
		Mac,
		Web,
		iOS,
		Android,
		BlackBerry
	}
	
	public enum EZGuiTypes
	{
		Low,
		Normal,
		High
	}
	public enum EVENT_KEYS
	{
		ROTATE,
		ZOOM,
		ROTATE_LEFT,
		ROTATE_RIGHT,
		SELECT,
		END_TURN,
		CHANGE_PLAYERS,
		INVENTORY,
		CHANGE_ABILITY,
		SELECTED,
		PLAYER_TURN
	}
	
	public enum DoorAnim
	{
		DoorOpen,
		DoorClose,
	}
	
	public enum DungeonLayers
	{
		Floor,
		Static,
		Dynamic,
		Walls,
		Chests,
		Traps,
		Triggers,
		/// <summary>
		/// length is 7, the number of layers declared before it, so it lies outside the real layer
		/// range 0 to 6 and must stay last to keep matching that count.
		/// </summary>
		length,
	}
	
	public enum DungeonLoadType
	{
		Initial,
		Reload,
		LoadGame,
		Transition,
		LoadAutoSave,
	}
	
	public enum DungeonSaveDefs
	{
		autoSave,
		userSave,
	}
	
	public enum EnemyTarget
	{
		Closest,
		Weakest,
		RandomInRange,
	}
	
	public enum EnemyTypes
	{
		Basic,
		Guard,
		Patrol,
	}
	
	public enum InteractiveType
	{
		Loot,
		Lore,
	}
	
	public enum ItemTypes
	{
		Unknown,
		Key,
		Weapon,
		Armor,
		Potion,
		Quest,
	}
	
	public enum ItemUsers
	{
		All,
		Aegon,
		Roy,
		Pater,
		Winfred,
	}
	
	public enum ObjectTypes
	{
		Enemy,
		Static,
		Chest,
		Door,
		Player,
		Destructable,
	}
	
	public enum PathID
	{
		Enemy,
		Player,
		Blocked,
		Flying,
		Entity,
		All
	}
	
	public enum PotionTypes
	{
		Healing,
		Cure,
		Strength,
		Defense,
		Speed,
		Fortify,
		UnStun,
		Antidote,
		Thaw,
		Douse,
	}
	
	public enum Stores
	{
		Weapon,
		Armor,
		Potion,
	}
	
	public enum statusEffects
	{
		/// <summary>
		/// NONE is 0, the value an unassigned statusEffects field holds by default.
		/// </summary>
		NONE,
		FIRE,
		ICE,
		POISON,
		STUN,
		KNOCKBACK,
		SHIELD,
		CURE,
		TAUNT,
		FLASK,
		DEFEND,
		DISARM,
		UNSTUN,
		LIFESTEAL,
		GOLDSTEAL,
		DOUBLEATTACK,
		RESTOREATTACK,
		MOVEBOOST,
		ATTACKBOOST,
		EQUIP_DEFENSEBOOST,
		STATUSIMMUNE,
		EQUIP_FORTIFYHEALTH,
		EQUIP_MOVEBOOST,
		THAW,
		DOUSE,
		ANTIDOTE,
	}
	
	public enum StatusID
	{
		Default,
		Buff_Status,
		Recover,
		Taunt,
		Egon_Ignite,
		Egon_Freeze,
		Egon_Shield,
		Ray_Shield,
		Peter_Stun,
		Winston_Ignite,
		Goopy_Poison,
		Banshee_Stun,
		Gargoyle_Ignite,
		Goblin_Ignite,
		Mummy_Poison,
		Ogre_Stun,
		Zombie_Poison,
		Flask_Effect,
		Defend,
		Trap_Ignite,
		Trap_Freeze,
		Trap_Poison,
		Trap_Stun,
		/// <summary>
		/// count is 23, one past Trap_Stun, so it equals the number of IDs before it and has to
		/// remain the final member.
		/// </summary>
		count,
	}
	
	public enum TriggerTypes
	{
		Event,
		Notification,
		Panel,
		Teleport,
		SecretDoor,
		EndOfLevel,
		CloseDoor,
		OpenDoor,
		UnlockDoor,
		Ambush,
		EnableObjects,
		ToggleWater,
		StartEscort,
	}
	
	public enum WallObjectOrientation
	{
		North,
		East,
		South,
		West,
	}
