using UnityEngine;

[System.Serializable]
public class ESSecretDoorSaver : MonoBehaviour{
 public  string  objectName ; 
public  SecretDoorInfo  secretDoorInfo ;  
public virtual void  Awake (){
InitInfos(); 
} 
public virtual void  InitInfos (){
objectName= gameObject.name; 
secretDoorInfo = this.gameObject.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo; 
} 

public virtual void  EasySave ( SaveMessage  saveMessage ){
InitInfos(); 

string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

ES2.Save(this.gameObject.activeInHierarchy, loadPath+"?tag=SecretDoor"+objectName+"IsActive");
ES2.Save(secretDoorInfo.bOpen, loadPath+"?tag=SecretDoor"+objectName+"bOpen");

} 

public virtual void  EasyLoad ( SaveMessage  saveMessage ){
InitInfos(); 

string  loadPath = null;  
if(saveMessage.iIndex == 0)	loadPath = "DTSQ_" + saveMessage.iLevelNum + ".txt";
else if(saveMessage.iIndex == 1)	loadPath = "AutoEasySave.txt";
else	loadPath = "UserEasySave.txt";

// With no saved record the door is treated as active, so any slot that never saved it shows the
// door.
if(!ES2.Exists(loadPath+"?tag=SecretDoor"+objectName+"IsActive")) this.gameObject.SetActive( true);
else this.gameObject.SetActive(ES2.Load<bool>(loadPath+"?tag=SecretDoor"+objectName+"IsActive"));
/////"bOpen" will populate if there's a given stored value change but not if there isn't. Seems some objects that are preset to open will not have a bool write to the save file to offset. This rectifies this error by specifically trying to identify the open door and open through function call
if(ES2.Exists(loadPath+"?tag=SecretDoor"+objectName+"bOpen"))
{
    if(ES2.Load<bool>(loadPath+"?tag=SecretDoor"+objectName+"bOpen")){
secretDoorInfo.OpenDoor();
}

}
} 

}
