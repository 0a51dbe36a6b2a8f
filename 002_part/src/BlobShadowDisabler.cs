/*
 * Holds one scene-level switch, on by default, that BlobShadowScript reads in Start.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
#pragma warning disable 219

[Serializable()]
public class BlobShadowDisabler : MonoBehaviour {
	public bool gBlobsOn = true;
}
