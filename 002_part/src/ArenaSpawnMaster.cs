/*
 * Builds each arena wave. SpawnEnemies turns the wave number into a point budget and splits it
 * evenly across the given spawners. For each spawner it picks monster types from monsterList by
 * point value, creates them through SpawnMonsterAtValue and hands each group to PlaceGroup.
 * SpawnMonsterAtValue clones a prefab under the "Monsters" child and raises its stats in 5-point
 * steps up to the requested value. groupList is reused, so each group is placed before the list is
 * cleared for the next one.
 */
using System;
using UnityEngine;

[Serializable()]
public class ArenaSpawnMaster : MonoBehaviour {
	/// <summary>
	/// Monster entries are chosen by index. The choice loops walk from the last entry toward index
	/// 0, and index 0 is the fallback type.
	/// </summary>
	public ArenaMonster[] monsterList;
	public ArenaSpawner[] spawnerList;
	
	/// <summary>
	/// Parent for every spawned monster: the "Monsters" child found in Awake.
	/// </summary>
	private Transform monsterParent;
	private ArenaMaster gAM;
	
	public virtual void Awake ()
	{
		monsterParent = transform.Find("Monsters");
		GameObject objDungeon = GameObject.Find("Dungeon");
		gAM = (ArenaMaster)objDungeon.GetComponent(typeof(ArenaMaster));
	}
	
	/// <summary>
	/// An empty spawnList makes the integer division below throw DivideByZeroException.
	/// </summary>
	public virtual void SpawnEnemies (int waveValue, ArenaSpawner[] spawnList)
	{
		// Example: wave index 0 gives 200 points, and wave 3 gives 200 + 120 = 320.
		int totalPointValue = ((((200 + (waveValue * 40)))));
		int spawnCount = spawnList.Length;
		UnityScript.Lang.Array groupList = new UnityScript.Lang.Array();
		Debug.LogWarning((("WAVE " + (waveValue + 1)) + ": ") + totalPointValue + " points.");
		// Integer division drops the remainder: 320 points over 3 spawners gives 106 each and
		// leaves 2 points unspent.
		int avePointValue = (totalPointValue / spawnCount);
		int i;
		int j;
		
		for(i = 0; i < spawnCount; i += 1)
		{
			Debug.LogWarning(("Spawning group " + (i+1)) + "!");
			groupList.Clear();
			int groupPointsLeft = avePointValue;
			// A coin flip picks the shape of group 1: either one large monster or a pair of small
			// ones. In both cases group 2 fills the rest with small monsters.
			bool isBiggerFirst = (UnityEngine.Random.Range(0, 2) == 0);
			int monsterChosen = -1, monsterChosen2 = -1;
			
			if(isBiggerFirst)
			{
				int bigMonsterValue = (avePointValue/2);
				// Example with a 100-point share: big is 50 and big2 is 25 + 20 = 45. Both are
				// then rounded down to multiples of 5.
				int bigMonsterValue2 = ((bigMonsterValue/2)+20);
				
				bigMonsterValue -= (bigMonsterValue % 5);
				bigMonsterValue2 -= (bigMonsterValue2 % 5);
				
				for(j = monsterList.Length-1; j >= 0; j--)
				{
					// && binds tighter than ||, so an affordable entry is taken on a coin flip and
					// any index of 3 or below is taken outright. With a non-empty list, a monster
					// is always chosen here.
					if(monsterList[j].pointValue <= bigMonsterValue2 && UnityEngine.Random.Range(0, 2) == 0 || j <= 3)
					{
						monsterChosen = j;
						break;
					}
				}
				
				if(monsterChosen >= 0)
				{
					Debug.LogWarning(("Spawning " + monsterList[monsterChosen].monster) + " worth " + ((bigMonsterValue2 + "(") + bigMonsterValue) + ") points.");
					// The monster is scaled to bigMonsterValue2, but the budget is charged
					// bigMonsterValue, so a 100-point share leaves 50 points.
					groupList.Push(SpawnMonsterAtValue(monsterChosen, bigMonsterValue2));
					groupPointsLeft -= bigMonsterValue;
				}
				
				PlaceGroup(spawnList[i], (Transform[])groupList.ToBuiltin(typeof(Transform)), monsterList[monsterChosen].ranged, 1);
			}
			
			int smallMonsterValue = (avePointValue/4);
			smallMonsterValue -= (smallMonsterValue % 5);
			
			if(!isBiggerFirst)
			{
				for(j = monsterList.Length-1; j >= 0; j--)
				{
					if(monsterList[j].pointValue <= smallMonsterValue)
					{
						// Each affordable entry is taken on a coin flip, and index 0 is taken
						// whenever the loop reaches it.
						if(j == 0 || UnityEngine.Random.Range(0, 2) == 0)
						{
							monsterChosen = j;
							break;
						}
					}
				}
				
				// When nothing is affordable, index 0 is used whatever its cost.
				if(monsterChosen < 0) monsterChosen = 0;
				
				// In this branch, group 1 is always two small monsters, which uses 50 points of a
				// 100-point share.
				for(j = 0; j < 2; j += 1)
				{
					Debug.LogWarning(("Spawning " + monsterList[monsterChosen].monster) + " worth " + smallMonsterValue + " points.");
					groupList.Push(SpawnMonsterAtValue(monsterChosen, smallMonsterValue));
					groupPointsLeft -= smallMonsterValue;
				}
				
				PlaceGroup(spawnList[i], (Transform[])groupList.ToBuiltin(typeof(Transform)), monsterList[monsterChosen].ranged, 1);
			}
			
			// Empties the list so that group 2 holds only the monsters made below.
			groupList.Clear();
			
			for(j = (monsterList.Length-1); j >= 0; j--)
			{
				// Index 0 is taken if it is affordable. Index 1 is taken outright when group 1
				// used index 0. Any other entry is taken on a coin flip, and only if it differs
				// from monsterChosen.
				if(monsterList[j].pointValue <= smallMonsterValue && (j == 0 || (monsterChosen == 0 && j == 1 || j != monsterChosen && UnityEngine.Random.Range(0, 2) == 0)))
				{
					monsterChosen2 = j;
					break;
				}
			}
			
			if(monsterChosen2 < 0) monsterChosen2 = 0;
			
			// Spends what is left in equal small units. With a 100-point share, both shapes end at
			// 0 points after two more monsters.
			while(groupPointsLeft >= smallMonsterValue)
			{
				Debug.LogWarning(("Spawning " + monsterList[monsterChosen2].monster) + " worth " + smallMonsterValue + " points.");
				groupList.Push(SpawnMonsterAtValue(monsterChosen2, smallMonsterValue));
				groupPointsLeft -= smallMonsterValue;
			}
			
			PlaceGroup(spawnList[i], (Transform[])groupList.ToBuiltin(typeof(Transform)), monsterList[monsterChosen].ranged, 2);
		}
	}
	
	/// <summary>
	/// A target at or below the entry's base pointValue leaves the clone's stats unchanged.
	/// </summary>
	public virtual Transform SpawnMonsterAtValue (int monsterIndex, int monsterValue)
	{
		Transform monsterTransform = (Transform)Instantiate(monsterList[monsterIndex].monster);
		// Keeps the prefab's name instead of Unity's "(Clone)" suffix.
		monsterTransform.name = monsterList[monsterIndex].monster.name;
		monsterTransform.parent = monsterParent;
		EntityInfo entityInfo = (EntityInfo)monsterTransform.GetComponent(typeof(EntityInfo));
		int baseMonsterValue = monsterList[monsterIndex].pointValue;
		int i;
		int[] bonusArray;
		// Each 5-point step adds 5 max health, 1 strength, 1 defense and 1 minimum damage. Maximum
		// damage rises by 1, or by 2 when the running value lands on a multiple of 10. Example:
		// going from base 15 to 25 steps through 20 and 25, giving +10 health, +2 strength, +2
		// defense, +2 minimum and +3 maximum damage.
		while(baseMonsterValue < monsterValue)
		{
			baseMonsterValue += (5);
			if(baseMonsterValue % 10 == 0) bonusArray = new int[]{5,1,1,1,2};
			else bonusArray = new int[]{5,1,1,1,1};
			
			// Current health is refilled to the new maximum at each step, so the monster starts at
			// full health.
			entityInfo.stats.healthMax = (entityInfo.stats.healthMax + bonusArray[0]);
			entityInfo.setHealth(entityInfo.stats.healthMax);
			entityInfo.stats.strength = (entityInfo.stats.strength + bonusArray[1]);
			entityInfo.stats.defense = (entityInfo.stats.defense + bonusArray[2]);
			
			for(i = 0; i < entityInfo.attacks.Length; i += 1)
			{
				// Attacks whose attackNameID is 56 get no damage bonus.
				if(entityInfo.attacks[i].attackNameID != 56)
				{
					entityInfo.attacks[i].damageMin = entityInfo.attacks[i].damageMin + bonusArray[3];
					entityInfo.attacks[i].damageMax = entityInfo.attacks[i].damageMax + bonusArray[4];
				}
			}
		}
		
		return monsterTransform;
    }
	
	/// <summary>
	/// Puts each member on a tile from the spawner, keeping the member's own height and applying
	/// the spawner's rotation. groupList.Length is passed as the group size, and that size decides
	/// the spawner's tile order.
	/// </summary>
	public virtual void PlaceGroup (ArenaSpawner spawnPoint, Transform[] groupList, bool ranged, int groupID)
	{
		Transform spawnTile = null;
		
		for(int i = 0; i < groupList.Length; i += 1)
		{
			spawnTile = spawnPoint.GetSpawnTile(ranged, groupID, groupList.Length);
			groupList[i].position = new Vector3(spawnTile.position.x, groupList[i].position.y, spawnTile.position.z);
			groupList[i].eulerAngles = spawnPoint.spawnRotation;
		}
	}
}
