/*
 * At Start, reads the BlobShadowDisabler on the "Dynamic" object and sets shadowsOn to false when
 * that switch is off.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class BlobShadowScript : MonoBehaviour {
	public Vector3 permRotation = (new Vector3(0, 0, 0));
	public GameObject dynamicGO;
	public BlobShadowDisabler bsDisabler;
	public bool shadowsOn = true;
	
	public virtual void Start ()
	{
		dynamicGO = GameObject.Find("Dynamic");
		bsDisabler = (BlobShadowDisabler)dynamicGO.GetComponent(typeof(BlobShadowDisabler));
		
		// The "Dynamic" object must exist. If it has no disabler component, shadowsOn keeps its
		// set value.
		if(bsDisabler && !bsDisabler.gBlobsOn) shadowsOn = false;
	}
	
	public virtual void Main ()
	{
	}
}
