/*
 * Builds the challenge-map menu and loads the map the player picks. Start clones each prefab in
 * challengeMapButtons into scrollList and attaches a value-changed delegate to a UIListItem inside
 * each clone. When that item changes, LoadChallengeMap reads the ChallengeMapAdjustNameScript on
 * the item's parent. It then loads that map's HD or SD scene index depending on the runtime
 * platform.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeMapHandler : MonoBehaviour {

	public UIListItemContainer[] challengeMapButtons;
	public UIScrollList scrollList;
	
	// Use this for initialization
	public virtual void  Start (){

		UIListItemContainer challengeButtonContainer;
		UIListItem tListitemComp = null;
		foreach(UIListItemContainer tListContainer in challengeMapButtons)
		{
			challengeButtonContainer = scrollList.CreateItem(tListContainer.gameObject) as UIListItemContainer;
		
			// Passing true includes inactive children; the loop keeps overwriting tListitemComp,
			// so only the last UIListItem found in the container gets the handler.
			foreach(UIListItem challengeMapLabel in challengeButtonContainer.GetComponentsInChildren(typeof(UIListItem),true))
			{
				tListitemComp = challengeMapLabel;
			}
		
			// The lambda casts the sender back to UIListItem so LoadChallengeMap can reach the
			// clicked item's parent.
			tListitemComp.AddValueChangedDelegate(obj => LoadChallengeMap((UIListItem)obj));
		}
		
	}
	
	public virtual void  LoadChallengeMap ( UIListItem obj  ){
		
		Debug.Log("Load Challenge Map");
		
		// The clicked item's parent must carry ChallengeMapAdjustNameScript, because its
		// levelNumHD and levelNumSD are read below.
		ChallengeMapAdjustNameScript challengeLevelInfo = (ChallengeMapAdjustNameScript) obj.transform.parent.GetComponent(typeof(ChallengeMapAdjustNameScript)); 
		
		bool bUseHDImage = false;
		
		  // Android, the OSX and Windows players, editors and web players set HD; iPhone and any
		  // platform not listed keep the SD default.
		  switch (Application.platform)
        	{
	            case RuntimePlatform.Android:
	                // handler android
	                bUseHDImage = true;
	                break;
	            case RuntimePlatform.IPhonePlayer:
	                // handle iphone
	                break;
	            case RuntimePlatform.OSXWebPlayer:
	            	//handle web player mac
	            	bUseHDImage = true;
	            	break;
	            case RuntimePlatform.OSXPlayer:
	            	//handle mac player
	            	bUseHDImage = true;
	            	break;
	            case RuntimePlatform.OSXEditor:
	            	//handle mac editor
	            	bUseHDImage = true;
	            	break;
	            case RuntimePlatform.WindowsWebPlayer:
	            	//handler windows web player
	            	bUseHDImage =true;
	            	break;
	            case RuntimePlatform.WindowsEditor:
	            	//handle windows editor
	            	bUseHDImage = true;
	            	break;
	            case RuntimePlatform.WindowsPlayer:
	            	//handle windows player
	            	bUseHDImage = true;
	            	break;
	         }
	         
        
     	// LoadLevel with an int loads by build index, so these numbers must match the scene order
     	// in the build settings.
     	if (bUseHDImage)
        	Application.LoadLevel(challengeLevelInfo.levelNumHD);
        else
     		Application.LoadLevel(challengeLevelInfo.levelNumSD);
		
		
		
	}
}
