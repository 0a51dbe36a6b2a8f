/*
 * Saves whether a game object is active in the hierarchy and restores that state on load, using
 * keys tagged "FirstAttackMonitor" plus the object's name in the file the SaveMessage picks.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESFirstAttackSaver : MonoBehaviour {
	public System.String objectName;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
	}
	
	/// <summary>
	/// Unlike EasyLoad, this does not call InitInfos first, so the key uses the objectName that
	/// Awake set.
	/// </summary>
	public virtual void EasySave(SaveMessage saveMessage) {
		
		string path = null;
		// iIndex 0 gives "DTSQ_" plus iLevelNum plus ".txt", 1 gives AutoEasySave.txt, and
		// anything else gives UserEasySave.txt.
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		ES2.Save(gameObject.activeInHierarchy, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=FirstAttackMonitor"), objectName), "IsActive"));
		
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		// If the key is missing, nothing was saved for this object in that file, and its active
		// state is left unchanged.
		if(!ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=FirstAttackMonitor"), objectName), "IsActive"))) return;
		
		// The value is loaded twice: once for the log and again for SetActive.
		Debug.Log(RuntimeServices.op_Addition("Setting First Attack Monitor: ", ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=FirstAttackMonitor"), objectName), "IsActive"))));
		gameObject.SetActive( ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=FirstAttackMonitor"), objectName), "IsActive")) );
	}

}
