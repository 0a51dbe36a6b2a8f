using UnityEngine;

/// <summary>
/// On an entity's "Collider" child (EntityInfo.myCollider), so a hit on it leads to the entity.
/// </summary>
[System.Serializable]
public class EntityColliderInfo : MonoBehaviour
{
	public EntityInfo GetEntityInfo()
	{
		return transform.parent.GetComponent(typeof(EntityInfo)) as EntityInfo;
	}
}
