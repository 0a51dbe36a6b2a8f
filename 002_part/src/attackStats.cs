using UnityEngine;

/// <summary>
/// One ability of an entity (EntityInfo.attacks), a trap's attack (TrapObjectInfo.trapAttack) or
/// a trap's override. AttackScript keeps the same fields on a component.
/// </summary>
[System.Serializable]
public class attackStats
{
	public string attackName;
	public int attackNameID;
	public string attackDescription;
	public int attackDescriptionID;
	public string attackTypeDescription;
	public int attackTypeDescriptionID;
	public bool enabled;
	public int attackRangeMin;
	public int attackRangeMax;
	public int attackAccuracy;
	public int damageMin;
	public int damageMax;
	public bool healing;
	public AttackShapes attackShape;
	public Color attackColor;
	public int iconIndex;
	// Unity's serializer always fills these two, so an attack made with new has them as well.
	public AoEStats aoeStats = new AoEStats();
	public StatusEffect statusEffect = new StatusEffect();
	public AnimationClip attackAnim;
	public GameObject activateEffect;
	public GameObject projectile;
	public GameObject impactEffect;
	public GameObject trailRenderer;
	/// <summary>
	/// Default projectile speed is 30, as on AttackScript.
	/// </summary>
	public int projectileSpeed = 30;
	public bool meleeBlast;
	public bool shakeCam;
}
