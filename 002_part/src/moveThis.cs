/*
 * Moves the object each frame by the speed vector scaled by frame time. The default is 1 unit per
 * second up its local Y axis.
 */
using System;
using UnityEngine;

[Serializable]
public partial class moveThis : MonoBehaviour
{
	public float translationSpeedX;
	public float translationSpeedY;
	public float translationSpeedZ;

	public moveThis ()
	{
		translationSpeedY = 1;
	}

	public virtual void  Update ()
	{
		transform.Translate (new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime);
	}

	public virtual void  Main ()
	{
	}
}
