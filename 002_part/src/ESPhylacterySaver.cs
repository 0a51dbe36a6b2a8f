/*
 * Saves a PhylacteryInfo's current health and each entry of its bGeneratorUsed array as separate
 * keys under the "Phylactery" tag, and restores them on load. Each generator flag gets its own key
 * with its index appended, so the array is never stored as a whole; loading fills the existing
 * array in place and never changes its length.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESPhylacterySaver : MonoBehaviour {
	public System.String objectName;
	public PhylacteryInfo phylacteryInfo;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
		phylacteryInfo = gameObject.GetComponent(typeof(PhylacteryInfo)) as PhylacteryInfo;
	}
	
	public virtual void EasySave(SaveMessage saveMessage) {
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		ES2.Save(phylacteryInfo.curHealth, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "curHealth"));
		
		Debug.Log(RuntimeServices.op_Addition("phylactery generator length: ", Extensions.get_length(phylacteryInfo.bGeneratorUsed)));
		// For index 2, the key ends in "bGeneratorUsed2". An empty array writes no flag keys.
		for(int i = 0; i < Extensions.get_length(phylacteryInfo.bGeneratorUsed); i++)
			ES2.Save(phylacteryInfo.bGeneratorUsed[i], RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "bGeneratorUsed"), i));
		
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		// Health and the flags are checked separately, so a file that holds health but no flags
		// still restores health.
		if(ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "curHealth")))
			phylacteryInfo.curHealth = ES2.Load< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "curHealth"));
		
		// The key for index 0 stands in for the whole set. The loop then reads one key for each
		// element of the current array, so every index up to its length must have been saved.
		if(ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "bGeneratorUsed0"))) {
			Debug.Log(RuntimeServices.op_Addition("phylactery generator length: ", Extensions.get_length(phylacteryInfo.bGeneratorUsed)));
			for(int i = 0; i < Extensions.get_length(phylacteryInfo.bGeneratorUsed); i++)
				phylacteryInfo.bGeneratorUsed[i] = ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Phylactery"), objectName), "bGeneratorUsed"), i));
		}
		
	}

}
