/*
 * DisableDoor deactivates the parent hierarchy; objects without a parent are left alone.
 */
using UnityEngine;

public class DoorAnimScript : MonoBehaviour
{
	public virtual void DisableDoor()
	{
		if (transform.parent) transform.parent.gameObject.SetActiveRecursively(false);
	}
}
