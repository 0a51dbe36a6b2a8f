/*
 * Writes a DungeonInventory's item ID list, item count list and gold amount to the file the
 * SaveMessage picks, and reads them back on load. Each key combines the path, "?tag=Inventory",
 * the game object's name and the field name. On load, the presence of the ID list key decides
 * whether anything is restored at all.
 */
using UnityEngine;
using System;

using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ESInventorySaver : MonoBehaviour {
	public System.String objectName;
	public DungeonInventory dungeonInventory;
	
	public virtual void Awake() {
		InitInfos();
	}
	
	public virtual void InitInfos() {
		objectName = gameObject.name;
		dungeonInventory = gameObject.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
	}
	
	public virtual void EasySave(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		// iIndex 0 gives a per-level file such as "DTSQ_3.txt" for iLevelNum 3, 1 gives
		// AutoEasySave.txt, and any other value gives UserEasySave.txt.
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		Debug.Log("Saving Inventory...");
		
		// The ID and count lists are written as two separate entries, and EasyLoad reads each back
		// as an int array.
		ES2.Save(dungeonInventory.gInventoryIDList, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gInventoryIDList"));
		ES2.Save(dungeonInventory.gInventoryCountList, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gInventoryCountList"));
		ES2.Save(dungeonInventory.gGoldAmount, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gGoldAmount"));
		
	}
	
	public virtual void EasyLoad(SaveMessage saveMessage) {
		InitInfos();
		
		string path = null;
		if (saveMessage.iIndex == 0) { path = RuntimeServices.op_Addition(RuntimeServices.op_Addition("DTSQ_", saveMessage.iLevelNum), ".txt"); } else if(saveMessage.iIndex == 1) { path = "AutoEasySave.txt"; } else { path= "UserEasySave.txt"; }
		
		Debug.Log("Checking if we can load Inventory...");
		// Only the ID list key is checked. Once it exists, the count list and gold keys are read
		// without their own check, so all three have to be saved together, as EasySave does.
		if( !ES2.Exists(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gInventoryIDList")) ) return;
		
		Debug.Log("Loading Inventory...");
		
		// The loaded arrays replace the component's fields outright; they are not merged with the
		// current contents.
		dungeonInventory.gInventoryIDList = ES2.LoadArray< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gInventoryIDList"));
		dungeonInventory.gInventoryCountList = ES2.LoadArray< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gInventoryCountList"));
		dungeonInventory.gGoldAmount = ES2.Load< int >(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "?tag=Inventory"), objectName), "gGoldAmount"));
		
		
		
	}

}
