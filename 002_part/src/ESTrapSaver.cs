/*
 * Saves and restores only whether a trap's GameObject is active, using a per-object tag in the
 * slot file that the SaveMessage selects.
 */
using UnityEngine;

[System.Serializable]
public class ESTrapSaver : MonoBehaviour{
 public  string  objectName ;  
public virtual void  Awake (){
InitInfos(); 
} 
public virtual void  InitInfos (){
objectName = gameObject.name; 
} 

public virtual void  EasySave ( SaveMessage  saveMessage ){
string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

ES2.Save(this.gameObject.activeInHierarchy, loadPath+"?tag=Trap"+objectName+"IsActive");

} 

public virtual void  EasyLoad ( SaveMessage  saveMessage ){
InitInfos(); 

string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

// A trap with no saved entry is switched on, so a missing save never leaves it hidden.
if(!ES2.Exists(loadPath+"?tag=Trap"+objectName+"IsActive")) this.gameObject.SetActive( true);
else this.gameObject.SetActive(ES2.Load<bool>(loadPath+"?tag=Trap"+objectName+"IsActive"));

} 

}
