using UnityEngine;

/// <summary>
/// Sits with a TriggerInfo that closes a cage; gEntity is the entity caught in it.
/// ESCageTriggerSaver keeps it.
/// </summary>
[System.Serializable]
public class CageTrigger : MonoBehaviour
{
	public Transform gEntity;
}
