/*
 * Moves a projectile across the horizontal plane toward a set point at a fixed speed, then has the
 * parent's ObjectInfo finish the ranged attack on the stored target. SetDestination arms it, and
 * Update stops moving once the point is reached.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileBehavior : MonoBehaviour {
	Vector3 gDestination;
	int nSpeed;
	bool bReached;
	Transform gTarget;
	
	public virtual void SetDestination(Vector3 destination, int speed, Transform thisTarget) {
		// Keeps the projectile's current height so that it travels flat.
		gDestination = new Vector3(destination.x, transform.position.y, destination.z);
		gTarget = thisTarget;
		nSpeed = speed;
		bReached = false;
	}
	
	public virtual bool DestinationReached() {
		return bReached;
	}
	
	public virtual void Update () {
		if (!bReached) {
			Vector3 pos = Vector3.MoveTowards(transform.position, gDestination, Time.deltaTime * nSpeed);
			transform.position = pos;
			// A speed of zero or less could never arrive, so the projectile snaps to the point at
			// once.
			if (pos == gDestination || nSpeed <= 0) {
				transform.position = gDestination;
				bReached = true;
				((ObjectInfo)transform.parent.GetComponent(typeof(ObjectInfo))).FinalizeRangedAttack(gTarget);
			}
		}
	}
}
