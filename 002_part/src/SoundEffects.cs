using UnityEngine;

/// <summary>
/// An entity's sounds (EntityInfo.sounds). attackSound is indexed like EntityInfo.attacks.
/// </summary>
[System.Serializable]
public class SoundEffects
{
	public AudioClip[] attackSound;
	public AudioClip preAttackSound;
	public AudioClip defendSound;
	public AudioClip gotHitSound;
	public AudioClip deathSound;
	public AudioClip idleSound;
	public AudioClip walkSound;
	public AudioClip jumpSound;
}
