/*
 * Declares two serializable data holders: per-level stat gains with ability unlocks, and sets of
 * audio clips for player actions.
 */
using UnityEngine;

[System.Serializable]
public class DungeonLevel {
	public int xpRequired;
	public int addStrength;
	public int addDefense;
	public int addHP;
	public bool unlocksAbility;
	public int abilityIndex;
}

[System.Serializable]
 public class PlayerSoundEffects {
 	public AudioClip[] selectSound;
 	public AudioClip[] confirmMovementSound;
 	public AudioClip[] confirmAttackSound;
 	public AudioClip[] deathSound;
}
