/*
 * Saves and restores the bLooted flag of the InteractiveStaticInfo on the same game object. The
 * key combines "?tag=ESInfo", the object's name and "bLooted", in the file chosen by the
 * SaveMessage.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESIntStaticInfoSaver : MonoBehaviour {
	public System.String objectName;
	public InteractiveStaticInfo iasInfo;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
		iasInfo = gameObject.GetComponent(typeof(InteractiveStaticInfo)) as InteractiveStaticInfo;
	}
	
	public virtual void EasySave(SaveMessage saveMessage) {
		// Runs again so the component reference and the name are current before the key is built.
		InitInfos();
		
		string path = null;
		// iIndex 0 gives "DTSQ_" plus iLevelNum plus ".txt", 1 gives AutoEasySave.txt, and any
		// other value gives UserEasySave.txt.
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		ES2.Save(iasInfo.bLooted, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=ESInfo"), objectName), "bLooted"));
			
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		// Read without an ES2.Exists check, so the key must already be in the chosen file, written
		// by EasySave with the same SaveMessage.
		iasInfo.bLooted = ES2.Load< bool >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=ESInfo"), objectName), "bLooted"));
		
		
	}

}
