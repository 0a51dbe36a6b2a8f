/*
 * Records whether a game object is active in the hierarchy under the "Static" tag, and on load
 * sets the object active or inactive from that record. The logic matches the first-attack saver
 * except for the tag and the log lines.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESIsActiveSaver : MonoBehaviour {
	public System.String objectName;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
	}
	
	/// <summary>
	/// Builds its key from the objectName set in Awake, since it does not call InitInfos.
	/// </summary>
	public virtual void EasySave(SaveMessage saveMessage) {
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		// activeInHierarchy is false when any parent is inactive, so SetActive on load can switch
		// off an object whose own flag was on.
		ES2.Save(gameObject.activeInHierarchy, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Static"), objectName), "IsActive"));
		
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ESStatic Loading data for: ", path), ", "), this.gameObject.name));
		// With no saved key the method returns early, and the object keeps its current active
		// state.
		if(!ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Static"), objectName), "IsActive"))) return;
		
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ESStatic Found data for: ", path), ", "), this.gameObject.name));
		
		gameObject.SetActive( ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Static"), objectName), "IsActive")) );
	}

}
