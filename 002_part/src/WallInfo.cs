using UnityEngine;


[System.Serializable]
public class WallInfo : ObjectInfo 
{
	public GameObject iFogObject;
	public bool exterior;

	public GameObject[] gObject;
	public GameObject gWaterObject;
	public bool bBorder;
	private Renderer[] allRenderers;
	private float gBlockAlpha=0.4f;

	private bool gBlockingSight = false;
	private int hiddenWallIndex; //used for hiding..
	private string gBorderTag = "Border";
	
	
	public WallInfo ()
	{
		// Four slots are reserved for gObject.
		gObject = new GameObject[4];
	}

	// Registers in the Dungeon's wall table under its grid position (column x/10, row -z/10).
	public virtual void Awake()
	{
		PlaceInDungeon();
		gDungeon.RegisterWall(this, gGridPos);
	}

   	public virtual void Start()
	{
		Component[] models;
		if (!gDM)
		  Debug.Log("No DM Found!");
		else
		{
			// get a list of all the renderers, so we can change to transparent when they block.			
			models = gameObject.GetComponentsInChildren( typeof(Renderer));
			// Built in Start, so fog and transparency calls made before Start would find it null.
			allRenderers = new Renderer[models.Length];
			var count = 0;
			for (var i = 0; i < models.Length; i++)
			{
				// debug hide the objects && tile have the name wall in the object.
				if (gDM.bDebugHideWallObjects && !(models[i] as Renderer).gameObject.name.Contains("Wall"))
					(models[i] as Renderer).gameObject.active = false;					
				
				allRenderers[count] = models[i] as Renderer;
				count++;
			}
			
			gInitiallyVisible = gDM.LoadFogVisibility(gGridPos);			
			
			// When fog is off, the tile is marked explored and saved, so that later fog-on loads
			// show it.
			if (!gInitiallyVisible && PlayerPrefsScript.bFogOfWar)
			  SetFogVisibility(false);				
				
			else if (!PlayerPrefsScript.bFogOfWar) // we haven't hit this tile, so revert back to pre-explored state.
			{  // new we don't preset this ob, since it can mess up our saving for fog of war below.
			  	gDM.SaveFogVisibility(gGridPos);
			  	gInitiallyVisible = true;  
			}
				
		}				
	}

	public virtual void SetFogVisibility(bool visible)
	{
		// Recorded as explored only when shown. Hiding never clears the saved state.
		gInitiallyVisible = visible; // for trap door saving - we don't use this to restore. Have to check out ERF1 for why.
		gBlockingSight = !visible; // call for transparent walls.
		int i = 0;
		for (i = 0; i < allRenderers.Length; i++)
		  if (!gDM.bDebugHideWallObjects || allRenderers[i].gameObject.name.Contains("Wall"))
		     allRenderers[i].enabled = visible;
		  else
		  	allRenderers[i].gameObject.active = false;

		if (gDungeon.bHdVersion)
		{ // Turn spot lights on or off with the wall if it's our top down version.
			var lights = transform.GetComponentsInChildren(typeof(Light),true);
			for (var j = 0; j < lights.Length; j++)
			{
			   Debug.Log("setting " + gameObject.name + " to " + visible);
			   GameObject lightObj = (lights[j] as Light).gameObject;
 			   lightObj.SetActive(visible);					
			}
		}
		else
		{
			// turn off lights in the non-HD version
			var lights = transform.GetComponentsInChildren(typeof(Light),true);
			for (var j = 0; j < lights.Length; j++)
			{
			   GameObject lightObj = lights[j].gameObject;
 			   lightObj.active = false;					
			}		
		}
		// Save only once visible, so an unseen wall is not stored as explored.
		if (gInitiallyVisible) gDM.SaveFogVisibility(gGridPos); // save visibility.
	}
	
	public virtual void SetTransparency()
	{
	    // Fogged walls stay hidden and are never made see-through.
	    if (!gInitiallyVisible && PlayerPrefsScript.bFogOfWar) return; // no fogged objects get toggled.
		// first set objects transparent
		for (var i = 0; i < allRenderers.Length; i++)
		{
			// Dont make our water walls transparent.
			if (gWaterObject && gBlockingSight && allRenderers[i].gameObject.tag == gBorderTag)
			{
				continue; // skip over our water borders.
			}			
		
			if (!gDM.bDebugHideWallObjects || allRenderers[i].gameObject.name.Contains("Wall"))
				allRenderers[i].enabled = !gBlockingSight;
			else
				allRenderers[i].gameObject.active = false;
		}
		
		// now set tile transparent				
		if (renderer)
			renderer.enabled = !gBlockingSight;
	}
	
	
// Object Events are used for calling out global events. Custom behavior can be overridden for an individual object, by overriding these functions.

	public override bool OnObjectSelected(bool selectTarget)
	{			
		// A wall cannot be selected while it is see-through.
		return gBlockingSight ? false : true;	// blocks we can't use.
	}
	
	
	
	
	public virtual void SetBlockingSight(object blockingSight)
	{
		// Accepts any value Convert.ToBoolean handles; a string other than "True" or "False"
		// throws.
		gBlockingSight = System.Convert.ToBoolean(blockingSight);
		SetTransparency();
	}
	
	
	public virtual bool GetBlockingSight()
	{
		return gBlockingSight;
	}
	
	
	public virtual void SetHiddenWallIndex(int index)
	{
	   hiddenWallIndex = index;
	}
	
	public virtual int GetHiddenWallIndex()
	{
	   return hiddenWallIndex;
	}

}
