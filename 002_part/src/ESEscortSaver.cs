/*
 * Saves and restores one escort entity's state in an ES2 save file picked by a SaveMessage.
 * EasySave and EasyLoad build the same file path and the same keys, so every string written by one
 * has to be read back unchanged by the other. InitInfos refreshes the object name and the
 * EntityInfo and EscortBehavior references before each call, and Awake runs it once at start. Each
 * key joins the path, "?tag=Entity", the game object's name and a field name, so two escorts with
 * the same name would write to the same keys.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESEscortSaver : MonoBehaviour {
	/// <summary>
	/// Part of every key. InitInfos reads it from gameObject.name, so if the object is renamed
	/// after a save, its entries can't be found under the new name.
	/// </summary>
	public System.String objectName;
	public EntityInfo entityInfo;
	public EscortBehavior escortBehavior;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
		entityInfo = gameObject.GetComponent(typeof(EntityInfo)) as EntityInfo;
		escortBehavior = gameObject.GetComponent(typeof(EscortBehavior)) as EscortBehavior;
	}
	
	public virtual void EasySave(SaveMessage saveMessage) {
		InitInfos();
		
		
		string path = null;
		// iIndex 0 picks a per-level file; for example, iLevelNum 3 gives "DTSQ_3.txt". iIndex 1
		// picks AutoEasySave.txt, and any other value, including a negative one, picks
		// UserEasySave.txt. EasyLoad makes the same choice.
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("saving ESCORT ", objectName), ", active: "), gameObject.activeInHierarchy));
		
		// For path "DTSQ_3.txt" and an object named "Escort1", the key is
		// "DTSQ_3.txt?tag=EntityEscort1IsActive". activeInHierarchy is false whenever a parent is
		// inactive.
		ES2.Save(gameObject.activeInHierarchy, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "IsActive"));
		
		
		ES2.Save(gameObject.transform, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "tTransform"));
		
		ES2.Save(entityInfo.gGridPos, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gGridPos"));
		
		ES2.Save(entityInfo.curMovement, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "curMovement"));
		ES2.Save(entityInfo.curHealth, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "curHealth"));
		ES2.Save(entityInfo.bHasAttacked, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "bHasAttacked"));
		ES2.Save(entityInfo.gStatusType, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gStatusType"));
		ES2.Save(entityInfo.gStatusInfo, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gStatusInfo"));
		
		// Saved only when set. EasyLoad checks for this key with ES2.Exists before it reads it.
		if(escortBehavior.gPrevTarget != null)
			ES2.Save(escortBehavior.gPrevTarget, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gPrevTarget"));
		
		ES2.Save(escortBehavior.bGroupMove, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "bGroupMove"));
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Loading data for: ", path), ", "), this.gameObject.name));
		
		
		// The saved activeInHierarchy becomes the object's own active flag. An escort that was
		// hidden only because a parent was inactive therefore loads switched off.
		gameObject.SetActive( ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "IsActive")) );
		
		
		// Passes the object's own transform, so the saved values are written into it.
		ES2.Load< Transform >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "tTransform"), transform);
		
		// These keys are read without an Exists check, so the chosen file must already hold them
		// from an EasySave with the same path and name.
		entityInfo.gGridPos = ES2.Load< Vector2 >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gGridPos"));
		
		entityInfo.curMovement = ES2.Load< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "curMovement"));
		entityInfo.curHealth = ES2.Load< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "curHealth"));
		entityInfo.bHasAttacked = ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "bHasAttacked"));
		// Saved with the same Save call as the single values, but read back here as an int array
		// and a Vector3 array.
		entityInfo.gStatusType = ES2.LoadArray< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gStatusType"));
		entityInfo.gStatusInfo = ES2.LoadArray< Vector3 >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gStatusInfo"));
		
		// If no gPrevTarget key exists, the field keeps whatever value it already had.
		if(ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gPrevTarget"))) {
			Transform tempTransform;
			tempTransform = ES2.Load< Transform >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "gPrevTarget"));
			escortBehavior.gPrevTarget = tempTransform;
		}
		
		// Read last, after the movement, health and status fields, all from the same path and key
		// prefix.
		escortBehavior.bGroupMove = ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Entity"), objectName), "bGroupMove"));
		
		
	}

}
