/*
 * Persists one enemy's state to an Easy Save 2 file and restores it from that file. Both EasySave
 * and EasyLoad first call InitInfos to refresh the name and component references, then choose the
 * same file from the SaveMessage slot. Every value is stored as a tagged entry whose tag is
 * "Reanimator" plus the object name plus the field name, so save and load must build identical
 * tags. Reference lists are stored as numbered entries plus a count entry, and the loader rebuilds
 * each array from that count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ESReanimatorEnemySaver : MonoBehaviour{
 /// <summary>
 /// Becomes part of every save tag, so enemies that share a GameObject name write to and read from
 /// the same entries.
 /// </summary>
 public  string  objectName ; 
public  EntityInfo  entityInfo ; 
public  EnemyBehavior  enemyBehavior ;  
/// <summary>
/// Awake does not run on an inactive object until it is activated, which is why EasySave and
/// EasyLoad call InitInfos again themselves.
/// </summary>
public virtual void  Awake (){
InitInfos(); 
} 
public virtual void  InitInfos (){
objectName= gameObject.name; 
entityInfo = this.gameObject.GetComponent(typeof(EntityInfo)) as EntityInfo; 
enemyBehavior = this.gameObject.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior; 
} 

public virtual void  EasySave ( SaveMessage  saveMessage ){
InitInfos(); 

// iIndex 0 picks a per-level file, for example iLevelNum 3 gives "DTSQ_3.txt", while 1 picks the
// auto slot and any other value picks the user slot. EasyLoad repeats the same choice.
string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

	Debug.Log("saving: "+objectName);
////Save active status
ES2.Save(this.gameObject.activeInHierarchy, loadPath+"?tag=Reanimator"+objectName+"IsActive");

////Save stuff
ES2.Save(this.gameObject.transform, loadPath+"?tag=Reanimator"+objectName+"tTransform");
ES2.Save( entityInfo.gGridPos, loadPath+"?tag=Reanimator"+objectName+"gGridPos"); 
ES2.Save( entityInfo.curMovement, loadPath+"?tag=Reanimator"+objectName+"curMovement"); 
ES2.Save( entityInfo.curHealth, loadPath+"?tag=Reanimator"+objectName+"curHealth"); 
ES2.Save( entityInfo.bHasAttacked, loadPath+"?tag=Reanimator"+objectName+"bHasAttacked"); 
ES2.Save( entityInfo.gStatusType, loadPath+"?tag=Reanimator"+objectName+"gStatusType"); 
ES2.Save( entityInfo.gStatusInfo, loadPath+"?tag=Reanimator"+objectName+"gStatusInfo");   

// The state is stored as its integer value and cast back on load, so reordering the EnemyStates
// members would change what old saves restore.
int curGState = (int)enemyBehavior.gCurrentState;  
ES2.Save( curGState, loadPath+"?tag=Reanimator"+objectName+"gCurrentState"); 
ES2.Save( enemyBehavior.gPatrolPoint, loadPath+"?tag=Reanimator"+objectName+"gPatrolPoint"); 

  //for each array 
	int i;  
	// Stops at the first null or destroyed entry and saves that index as the count. For example
	// [A, B, null, C] writes entries 0 and 1 with count 2, so C is not saved and the loaded array
	// has length 2.
	for (i = 0; i < enemyBehavior.gSeenPastList.Length; i++) 
	{
		if (enemyBehavior.gSeenPastList[i])
		{
		ES2.Save( enemyBehavior.gSeenPastList[i], loadPath+"?tag=Reanimator"+objectName+"gSeenPastList"+i);
		}
		else
		{
		break;
		}
	}
	ES2.Save( i, loadPath+"?tag=Reanimator"+objectName+"gSeenPastListCount");
	
	for (i = 0; i < enemyBehavior.gTargetList.Length; i++) 
	{
		if (enemyBehavior.gTargetList[i])
		{
		ES2.Save( enemyBehavior.gTargetList[i], loadPath+"?tag=Reanimator"+objectName+"gTargetList"+i);
		}
		else
		{
		break;
		}
	}
	ES2.Save( i, loadPath+"?tag=Reanimator"+objectName+"gTargetListCount");

	for (i = 0; i < enemyBehavior.gSeenCurrentList.Length; i++) 
	{
		if (enemyBehavior.gSeenCurrentList[i])
		{
		ES2.Save( enemyBehavior.gSeenCurrentList[i], loadPath+"?tag=Reanimator"+objectName+"gSeenCurrentList"+i);
		}
		else
		{
		break;
		}
	}
	ES2.Save( i, loadPath+"?tag=Reanimator"+objectName+"gSeenCurrentListCount");

	
	// No entry is written while the target is null, so the loader leaves the existing gTarget
	// unchanged. gPrevTarget and gTauntTarget follow the same rule.
	if (enemyBehavior.gTarget)
	{
	ES2.Save( enemyBehavior.gTarget, loadPath+"?tag=Reanimator"+objectName+"gTarget");
	}
	
	if (enemyBehavior.gPrevTarget)
	{
	ES2.Save( enemyBehavior.gPrevTarget, loadPath+"?tag=Reanimator"+objectName+"gPrevTarget");
	}			

	ES2.Save( enemyBehavior.bEnemyVisible, loadPath+"?tag=Reanimator"+objectName+"bEnemyVisible");

	if (enemyBehavior.gTauntTarget)
	{
	ES2.Save( enemyBehavior.gTauntTarget, loadPath+"?tag=Reanimator"+objectName+"gTauntTarget");
	}

	ES2.Save( enemyBehavior.gTauntDuration, loadPath+"?tag=Reanimator"+objectName+"gTauntDuration");
} 

/// <summary>
/// Returns false without changing anything when no active-status entry exists for this object, and
/// true otherwise. Each later field is only assigned when its own entry exists.
/// </summary>
public virtual bool  EasyLoad ( SaveMessage  saveMessage ){
InitInfos(); 

string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

 Debug.Log("Loading data for: " + loadPath + ", " + this.gameObject.name);
if(!ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"IsActive")) return false;
/////Load active status
this.gameObject.SetActive(ES2.Load<bool>(loadPath+"?tag=Reanimator"+objectName+"IsActive"));
Debug.Log("loading active: "+this.gameObject.activeInHierarchy);

/////load stuff
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"tTransform")) ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"tTransform",this.transform);
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gGridPos")) {entityInfo.gGridPos = ES2.Load<Vector2>(loadPath+"?tag=Reanimator"+objectName+"gGridPos");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"curMovement")) {entityInfo.curMovement = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"curMovement");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"curHealth")) {entityInfo.curHealth = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"curHealth");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"bHasAttacked")) {entityInfo.bHasAttacked = ES2.Load<bool>(loadPath+"?tag=Reanimator"+objectName+"bHasAttacked");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gStatusType")) {entityInfo.gStatusType = ES2.LoadArray<int>(loadPath+"?tag=Reanimator"+objectName+"gStatusType");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gStatusInfo")) {entityInfo.gStatusInfo = ES2.LoadArray<Vector3>(loadPath+"?tag=Reanimator"+objectName+"gStatusInfo");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gCurrentState")) {enemyBehavior.gCurrentState = (EnemyStates)ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gCurrentState");}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gPatrolPoint")) {enemyBehavior.gPatrolPoint = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gPatrolPoint");}
/////load stuff for arrays 
Transform gObject = null; 
// One list is reused for the three arrays and cleared between them. ToArray gives each field its
// own array, so clearing does not empty an array already assigned.
List<Transform> gTempArray = new List<Transform>(); 
int count;  
int i; 
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gSeenPastListCount")) 
{
	count = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gSeenPastListCount");
	// Reads exactly count entries, matching the indexes EasySave wrote before the first gap.
	for (i = 0; i < count; i++) 
	{
		gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gSeenPastList"+i);
		gTempArray.Add(gObject);
	}	
	enemyBehavior.gSeenPastList = gTempArray.ToArray();
}
gTempArray.Clear();
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gTargetListCount")) 
{
	count = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gTargetListCount");
	for (i = 0; i < count; i++) 
	{
		gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gTargetList"+i);
		gTempArray.Add(gObject);
	}		
	enemyBehavior.gTargetList = gTempArray.ToArray();
}
gTempArray.Clear();
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gSeenCurrentListCount")) 
{
	count = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gSeenCurrentListCount");
	for (i = 0; i < count; i++) 
	{
		gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gSeenCurrentList"+i);
		gTempArray.Add(gObject);
	}		
	enemyBehavior.gSeenCurrentList = gTempArray.ToArray();
}

if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gTarget")) 
{
	gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gTarget");
	enemyBehavior.gTarget = gObject;
}

if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gPrevTarget")) 
{
	gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gPrevTarget");
	enemyBehavior.gPrevTarget = gObject;
}

if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"bEnemyVisible")) enemyBehavior.bEnemyVisible = ES2.Load<bool>(loadPath+"?tag=Reanimator"+objectName+"bEnemyVisible");

if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gTauntTarget")) 
{
	gObject = ES2.Load<Transform>(loadPath+"?tag=Reanimator"+objectName+"gTauntTarget");
	enemyBehavior.gTauntTarget = gObject;
}
if(ES2.Exists(loadPath+"?tag=Reanimator"+objectName+"gTauntDuration")) enemyBehavior.gTauntDuration = ES2.Load<int>(loadPath+"?tag=Reanimator"+objectName+"gTauntDuration");


return true;
} 

}
