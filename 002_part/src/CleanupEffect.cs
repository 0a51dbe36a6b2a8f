/*
 * Removes its own game object a set time after starting, two seconds by default.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public partial class CleanupEffect : MonoBehaviour
{
	public float timeToLive;

	public CleanupEffect ()
	{
		timeToLive = 2;
	}

	public virtual IEnumerator Start ()
	{
		yield return new WaitForSeconds (timeToLive);
		// DestroyImmediate removes the object at once instead of at the end of the frame.
		DestroyImmediate(gameObject);
	}
	
	public virtual void  Main ()
	{
	}
}
