/*
 * Schedules removal of its own game object destroyTime seconds after Start, five by default.
 */
using System;
using UnityEngine;

[Serializable]
public partial class destroyThisTimed : MonoBehaviour
{
	public float destroyTime;

	public destroyThisTimed ()
	{
		destroyTime = 5;
	}

	public virtual void  Start ()
	{
		Destroy (gameObject, destroyTime);
	}

	public virtual void  Update ()
	{
	}
	
	public virtual void  Main ()
	{
	}
}
