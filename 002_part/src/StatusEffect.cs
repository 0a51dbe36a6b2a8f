using UnityEngine;

/// <summary>
/// A status on an entity, or the template of one on an attack or item. statusID keys the
/// entity's gStatusType/gStatusInfo slots; minDamage and maxDamage are the damage per turn (or a
/// type and an amount for flasks and buffs); turnDuration counts the turns left.
/// </summary>
[System.Serializable]
public class StatusEffect
{
	public int statusID;
	public statusEffects statusType;
	public int hitChance;
	public int minDamage;
	public int maxDamage;
	public int turnDuration;

	public StatusEffect()
	{
	}

	/// <summary>
	/// A copy of an attack's or item's effect, so ticking it down on the target leaves the
	/// template alone. The attacker's bonus is added to the damage per turn.
	/// </summary>
	public StatusEffect(StatusEffect source, int bonus)
	{
		statusID = source.statusID;
		statusType = source.statusType;
		hitChance = source.hitChance;
		minDamage = source.minDamage + bonus;
		maxDamage = source.maxDamage + bonus;
		turnDuration = source.turnDuration;
	}
}
