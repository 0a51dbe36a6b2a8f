/*
 * A tile whose water spout hides while its water is raised and shows while its water is lowered.
 * Raising or lowering the water also turns on the "BansheeCam" camera, if it was found. The
 * matching Finalize call turns the camera off again, so each Raise or Lower is expected to be
 * followed by its Finalize.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

#pragma warning disable 219

[Serializable()]
public class BQTileInfo : TileInfo {
	public GameObject gWaterSpout;
	public BQTileInfo[] gLinkedTiles;
	private Camera gBansheeCam;
	
	public override void Awake ()
	{
		base.Awake();
		
		// Collects every BQTileInfo under the DM's object, including inactive tiles and this one.
		// gDM must already be set at this point.
		Component[] comps = gDM.gameObject.GetComponentsInChildren(typeof(BQTileInfo), true);
		gLinkedTiles = new BQTileInfo[comps.Length];
		int i;
		for(i = 0; i < comps.Length; i += 1)
		{
			gLinkedTiles[i] = (BQTileInfo)comps[i];
		}
		
		//try to find the banshee cam
		GameObject objBansheeCam = GameObject.Find("BansheeCam");
		if(objBansheeCam)
		{
			gBansheeCam = (Camera)objBansheeCam.GetComponent(typeof(Camera));
		}
	}
	
	public override void Start ()
	{
		base.Start();
		
		// A tile that starts with its water raised hides its spout from the start.
		if(gWaterSpout && bWaterRaised) gWaterSpout.SetActiveRecursively(false);
	}
	
	public override void RaiseWater ()
	{
		base.RaiseWater();
		
		if(gWaterSpout) gWaterSpout.SetActiveRecursively(false);
		
		if(gBansheeCam && !gBansheeCam.enabled)
		{
			gBansheeCam.enabled = true;
		}
	}
	
	public override void LowerWater ()
	{
		base.LowerWater();
		
		if(gWaterSpout) gWaterSpout.SetActiveRecursively(true);
		
		if(gBansheeCam && !gBansheeCam.enabled)
		{
			gBansheeCam.enabled = true;
		}
	}
	
	public override void FinalizeRaiseWater ()
	{
		base.FinalizeRaiseWater();
		
		if(gBansheeCam && gBansheeCam.enabled)
		{
			gBansheeCam.enabled = false;
		}
	}
	
	public override void FinalizeLowerWater ()
	{
		base.FinalizeLowerWater();
		
		if(gBansheeCam && gBansheeCam.enabled)
		{
			gBansheeCam.enabled = false;
		}
	}
}
