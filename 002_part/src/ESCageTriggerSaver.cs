/*
 * Saves and restores one cage trigger with the Easy Save 2 library. It keeps whether the object is
 * active, whether it fired, its objective names and its entity, each under a tag built from the
 * object name inside one save file. EasyLoad must use the same file choice and object name that
 * EasySave wrote. It returns false when no state was saved.
 */
using UnityEngine;

[System.Serializable]
public class ESCageTriggerSaver : MonoBehaviour {
    public string objectName;
    public TriggerInfo triggerInfo;
    public CageTrigger cageTrigger;

    public virtual void Awake(){
        InitInfos();
    }

    /// <summary>
    /// EasySave and EasyLoad call this again, since Awake has not run on an object that was never
    /// active.
    /// </summary>
    public virtual void InitInfos(){
        objectName = gameObject.name;
        triggerInfo = gameObject.GetComponent(typeof(TriggerInfo)) as TriggerInfo;
        cageTrigger = gameObject.GetComponent(typeof(CageTrigger)) as CageTrigger;
    }

    public virtual void EasySave( SaveMessage saveMessage ){
        InitInfos();
        string fileName = null;
        // Index 0 picks a per-level file, e.g. level 3 gives "DTSQ_3.txt"; 1 is the autosave and
        // any other value the user save.
        if( saveMessage.iIndex == 0 ){
            fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
        }
        else if( saveMessage.iIndex == 1 ){
            fileName = "AutoEasySave.txt";
        }
        else{
            fileName = "UserEasySave.txt";
        }
        // Each "?tag=" key must match what EasyLoad reads, e.g. "CageTrigger" + objectName +
        // "IsActive".
        ES2.Save( gameObject.activeInHierarchy, fileName + "?tag=CageTrigger" + objectName + "IsActive");
        ES2.Save( triggerInfo.bTriggered, fileName + "?tag=CageTrigger" + objectName + "bTriggered");
        if( triggerInfo.bObjective ){
            string[] objectiveList = new string[triggerInfo.gObjectiveList.Length];
            for( int i = 0; i < triggerInfo.gObjectiveList.Length; i++ ){
                Debug.Log( "Adding: " + triggerInfo.gObjectiveList[i].name + " to objective list for: " + objectName );
                objectiveList[i] = triggerInfo.gObjectiveList[i].name;
            }
            ES2.Save( objectiveList, fileName + "?tag=CageTrigger" + objectName + "gObjectiveList");
        }
        // A null entity writes no key, so loading leaves gEntity as it was.
        if( cageTrigger.gEntity != null ){
            ES2.Save( cageTrigger.gEntity, fileName + "?tag=CageTrigger" + objectName + "gEntity");
        }
    }

    public virtual bool EasyLoad( SaveMessage saveMessage ){
        InitInfos();
        string fileName = null;
        if( saveMessage.iIndex == 0 ){
            fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
        }
        else if( saveMessage.iIndex == 1 ){
            fileName = "AutoEasySave.txt";
        }
        else{
            fileName = "UserEasySave.txt";
        }
        // IsActive is the presence marker; without it nothing changes.
        if( !ES2.Exists( fileName + "?tag=CageTrigger" + objectName + "IsActive" ) ){
            return false;
        }

        gameObject.SetActive( ES2.Load<bool>( fileName + "?tag=CageTrigger" + objectName + "IsActive" ) );
        triggerInfo.bTriggered = ES2.Load<bool>( fileName + "?tag=CageTrigger" + objectName + "bTriggered" );
        if( ES2.Load<bool>( fileName + "?tag=CageTrigger" + objectName + "bTriggered" ) ){
            Debug.Log( "Trigger: " + objectName + " is disabled, now fixing objectiveList" );
            triggerInfo.LoadTriggeredTrigger( saveMessage );
        }
        // Keeps only current objectives whose names were saved. Walking backwards lets RemoveAt
        // drop index i without shifting unchecked entries, and gObjectiveList is replaced only
        // afterwards, so index i still matches it. Example: current [A, B, C] with saved ["A",
        // "C"] leaves [A, C].
        if( triggerInfo.bObjective ){
            UnityScript.Lang.Array savedObjectiveList = new UnityScript.Lang.Array();
            UnityScript.Lang.Array currentObjectiveList = new UnityScript.Lang.Array();
            bool objectiveExists = false;
            currentObjectiveList.Clear();
            for( int i = 0; i < triggerInfo.gObjectiveList.Length; i++ ){
                currentObjectiveList.Add( triggerInfo.gObjectiveList[i] );
            }
            savedObjectiveList = ES2.LoadArray<string>(fileName + "?tag=CageTrigger" + objectName + "gObjectiveList");
            for( int i = currentObjectiveList.length - 1; i >= 0; i-- ){
                objectiveExists = false;
                for( int j = 0; j < savedObjectiveList.length; j++ ){
                    if( object.Equals( savedObjectiveList[j], triggerInfo.gObjectiveList[i].name ) ){
                        objectiveExists = true;
                    }
                }
                if( !objectiveExists ){
                    currentObjectiveList.RemoveAt( i );
                }
            }
            triggerInfo.gObjectiveList = currentObjectiveList.ToBuiltin( typeof( GameObject ) ) as GameObject[];
        }
        if( ES2.Exists( fileName + "?tag=CageTrigger" + objectName + "gEntity" ) ){
            Transform gridEntity = ES2.Load<Transform>( fileName + "?tag=CageTrigger" + objectName + "gEntity" );
            cageTrigger.gEntity = gridEntity;
        }
        return true;
    }
}
