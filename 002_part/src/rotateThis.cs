/*
 * Spins the object each frame by degrees per second on each axis. The default is 90 degrees per
 * second around local X, a quarter turn each second.
 */
using System;
using UnityEngine;

[Serializable]
public partial class rotateThis : MonoBehaviour
{
	public float rotationSpeedX;
	public float rotationSpeedY;
	public float rotationSpeedZ;
	public Vector3 rotationVector;

	public rotateThis ()
	{
		rotationSpeedX = 90;
		rotationVector = new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
	}

	public virtual void  Update ()
	{
		transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ) * Time.deltaTime);
	}

	public virtual void  Main ()
	{
	}
}
