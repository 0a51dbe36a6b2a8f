/*
 * A component whose Update and Main both do nothing.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable()]
public class BestiaryScript : MonoBehaviour {
	
	public virtual void Update ()
	{
	}
	
	public virtual void Main ()
	{
	}
}
