/*
 * Opens, closes, locks and unlocks a door together with an optional linked door on the other side,
 * keeping the tile's entity and the dungeon grid in step. Start finds the DungeonMaster if needed,
 * caches its door materials and stores the Door child's animation clip names. Start must run
 * first, because OpenDoor plays clip 0 and CloseDoor plays clip 1. Each public action ends by
 * asking the DungeonMaster for the next queued event. Sight blocking swaps the door's shared
 * material.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DoorInfo : DynamicInfo
{
	/// <summary>
	/// Zero means unlocked; LockDoor copies a key to the linked door too.
	/// </summary>
	public int		keyID				=  0;
	/// <summary>
	/// The other side of the doorway; opening or closing this door acts on it as well.
	/// </summary>
	public GameObject linkedDoor;
	
	public GameObject	gEventObject;
	
	private Material	gMainMaterial;
	private Material	gAltMaterial;
	
	public Transform	gDoorTransform;
	
	/// <summary>
	/// When true, SetTransparency shows the alternate material.
	/// </summary>
	private bool		gBlockingSight			= false;
	
	public bool			bEndLevel				= false;
	
	public string[]		animationClips;
	
	public bool			bOpen					= false;
	
	public AudioClip	doorSound;
	
	[HideInInspector]
	public PlayerPrefsScript playerPrefsScript;
	
	// Use this for initialization
	public virtual void Start()
	{
		// gDM is only looked up from the scene object named Dungeon when it is not already set.
		if(gDM == null)
		{
			GameObject dungeonObject = GameObject.Find("Dungeon");
			gDM = dungeonObject.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		}
		gMainMaterial = gDM.gMainDoorMaterial;
		gAltMaterial = gDM.gAltDoorMaterial;
		
		// Get the door transform
		gDoorTransform = transform.Find("Door");
		
		// Store clip names
		animationClips = new string[gDoorTransform.animation.GetClipCount()];
		
		// Names are stored in enumeration order: index 0 is played to open and index 1 to close.
		int i = 0;
		foreach (AnimationState state in gDoorTransform.animation) 
		{
			animationClips[i] = state.name;
			i++;
		}
	}
	
	public virtual void EventOpenDoor()
	{
		OpenDoor(true);
		gDM.NextEventFromQueue();
	}
	
	public virtual void OpenDoor()
	{
		OpenDoor(true);
	}
	
	public virtual void OpenDoor(bool playSound)
	{
		// If this door is already open, no event object is begun; otherwise only the first side
		// with one starts it.
		bool bGivenEvent = bOpen;
		// Create a list of doors to open
		Array args = new Array();
		
		// Add both sides of the door
		args.Push(gameObject);
		if(linkedDoor)
			args.Push(linkedDoor);
	
		// Play door sound
		if(playSound && doorSound)
		{
			audio.volume = PlayerPrefsScript.soundVol;
			audio.PlayOneShot(doorSound);
		}
	
		// Unblock tile for each doorway
		for(int i = 0; i < args.length; i++)
		{
			DoorInfo doorArg = (args[i] as GameObject).GetComponent(typeof(DoorInfo)) as DoorInfo;
			if( doorArg.gEventObject && !bGivenEvent )
			{
				gDM.myGUI.BeginEvent(doorArg.gEventObject);
				bGivenEvent				= true;
			}
			// An end-level flag on either side ends the level.
			if(doorArg.bEndLevel)
				gDM.EndLevel();
			
			if(doorArg.gDoorTransform && doorArg.gDoorTransform.animation)
				doorArg.gDoorTransform.animation.Play(doorArg.animationClips[0]);
			
			Transform tile = doorArg.GetTile();
			if(tile)
			{
				TileInfo tileArg = tile.GetComponent(typeof(TileInfo)) as TileInfo;
				// bOpen still holds the state from before this call, because it is set only at the
				// end of the loop.
				if(!doorArg.bOpen)
					tileArg.setEntity(null);
				// Passing true frees the grid node; CloseDoor passes false for the same node.
				gDM.EnableNodeAtPosition(tile.position, true, (int)GRID_FLAGS.GRID_OBST, null);
				if(doorArg.gDoorTransform && doorArg.gDoorTransform.animation)
				{
					// The collider is disabled only for animated doors, but CloseDoor re-enables
					// it for every door.
					BoxCollider boxC = doorArg.GetComponent(typeof(BoxCollider)) as BoxCollider;
					boxC.enabled = false;
				}
			}
			doorArg.bOpen = true;
		}
		
		gDM.NextEventFromQueue();
	}
	
	public virtual void CloseDoor()
	{
		Array doorsToClose = new Array();
		
		// Add both sides of the door
		doorsToClose.Push(gameObject);
		if(linkedDoor)
			doorsToClose.Push(linkedDoor);
		
		for(int i = 0; i < doorsToClose.length; i++)
		{
			DoorInfo doorArg = (doorsToClose[i] as GameObject).GetComponent(typeof(DoorInfo)) as DoorInfo;
			Transform tile = doorArg.GetTile();
			doorArg.bOpen = false;
			
			if(doorArg.gDoorTransform && doorArg.gDoorTransform.animation)
				doorArg.gDoorTransform.animation.Play(doorArg.animationClips[1]);
			BoxCollider boxC = doorArg.GetComponent(typeof(BoxCollider)) as BoxCollider;
			boxC.enabled = true;
			if(tile)
			{
				TileInfo tileArg = tile.GetComponent(typeof(TileInfo)) as TileInfo;
				// The door becomes the tile's entity again, reversing OpenDoor.
				tileArg.setEntity(doorArg.transform);
				
				gDM.EnableNodeAtPosition(tile.position, false, (int)GRID_FLAGS.GRID_OBST, null);
			}
		}
		
		gDM.NextEventFromQueue();
	}
	
	public virtual void LockDoor(int theKeyID)
	{
		// Lock both sides of the door
		if(linkedDoor)
		{
			DoorInfo doorArg = linkedDoor.GetComponent(typeof(DoorInfo)) as DoorInfo;
			doorArg.keyID = theKeyID;
		}
		keyID = theKeyID;
		
		gDM.NextEventFromQueue();
	}
	
	public virtual void UnlockDoor()
	{
		// Only this side is cleared; the linked door keeps its key.
		keyID = 0;
	
		gDM.NextEventFromQueue();
	}
	
	public virtual void SetTransparency()
	{
		if(gDoorTransform && gMainMaterial && gAltMaterial)
		{
			// The material is assigned only when it differs from the current one.
			if(gBlockingSight && gDoorTransform.renderer.sharedMaterial != gAltMaterial)
				gDoorTransform.renderer.sharedMaterial = gAltMaterial;
			else if(!gBlockingSight && gDoorTransform.renderer.sharedMaterial != gMainMaterial)
				gDoorTransform.renderer.sharedMaterial = gMainMaterial;
		}
	}
	
	public virtual void SetBlockingSight(object blockingSight)
	{
		// The flag arrives as an object and is unboxed to a bool.
		gBlockingSight = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(blockingSight);
		SetTransparency();
	}
	
	public virtual bool GetBlockingSight()
	{
		return gBlockingSight;
	}
}
