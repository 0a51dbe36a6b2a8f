using UnityEngine;

/// <summary>
/// A generator in the relic levels. Its electricity starts switched off (NMDungeon.linkObjects).
/// </summary>
[System.Serializable]
public class GeneratorInfo : MonoBehaviour
{
	public virtual void DisableElectricity()
	{
		foreach (ParticleEmitter electricity in GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			electricity.emit = false;
		}
	}
}
