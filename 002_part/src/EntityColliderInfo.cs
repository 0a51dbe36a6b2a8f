using UnityEngine;

/// <summary>
/// On an entity's "Collider" child (EntityInfo.myCollider), so a hit on it leads to the entity, and a trap or a trigger
/// it enters acts on the entity.
/// </summary>
[System.Serializable]
public class EntityColliderInfo : MonoBehaviour
{
	public EntityInfo GetEntityInfo()
	{
		return transform.parent.GetComponent(typeof(EntityInfo)) as EntityInfo;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		TrapInfo trap = other.GetComponent(typeof(TrapInfo)) as TrapInfo;
		if (trap)
			trap.SpringTrap(transform.parent);
		TriggerInfo trigger = other.GetComponent(typeof(TriggerInfo)) as TriggerInfo;
		if (trigger)
			trigger.Trigger(transform.parent);
	}
}
