using UnityEngine;

/// <summary>
/// The relic enemy that covers several tiles (gTileArray) and draws on generators
/// (bGeneratorUsed, one flag per generator in gGeneratorList). A generator is used when the heroes
/// have worked it (its trigger has fired and gone); while any generator is unused the relic takes
/// no damage. ESPhylacterySaver saves curHealth and the flags.
/// </summary>
[System.Serializable]
public class PhylacteryInfo : EntityInfo
{
	public bool[] bGeneratorUsed;
	public Transform[] gTileArray;
	public Transform[] gGeneratorList;

	// Every tile the relic covers holds it, so a tap on any of them targets it; a destroyed relic
	// leaves them all.
	public override void setPosition(Vector2 gridPos)
	{
		base.setPosition(gridPos);
		for (int i = 0; i < gTileArray.Length; i++)
		{
			TileInfo tileInfo = gTileArray[i].GetComponent(typeof(TileInfo)) as TileInfo;
			if (getHealth() > 0)
				tileInfo.setEntity(transform);
			else if (tileInfo.getEntity() == transform)
				tileInfo.setEntity(null);
		}
	}

	public override void TakeDamage(int damage, bool playImpact)
	{
		if (damage > 0 && !GeneratorsUsed())
		{
			Debug.Log(stats.entityName + " is shielded by its generators");
			damage = 0;
		}
		base.TakeDamage(damage, playImpact);
	}

	// Marks the generators the heroes have worked since, and tells whether all are used.
	public virtual bool GeneratorsUsed()
	{
		bool allUsed = true;
		for (int i = 0; i < bGeneratorUsed.Length; i++)
		{
			if (!bGeneratorUsed[i] && !gGeneratorList[i].gameObject.activeSelf)
				bGeneratorUsed[i] = true;
			if (!bGeneratorUsed[i])
				allUsed = false;
		}
		return allUsed;
	}
}
