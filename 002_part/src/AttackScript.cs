/*
 * A data component describing one attack: its range and damage bounds, accuracy, area and status
 * settings, icons, projectile and impact objects, and whether it heals. Update and Main are empty.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable()]
public class AttackScript : MonoBehaviour {
	public string attackName;
	public bool enabled;
	public int attackRangeMin;
	public int attackRangeMax;
	public int attackAccuracy;
	public int damageMin;
	public int damageMax;
	public AoEStats aoeStats;
	public StatusEffect statusEffect;
	public int iconIndex;
	public int iconBGIndex;
	public GameObject projectile;
	public GameObject impactEffect;
	public int projectileSpeed = (30);
	public bool healing;
	
	public virtual void Update ()
	{
	}
	
	public virtual void Main ()
	{
	}
}
