/*
 * Sets up one challenge-map list entry when it starts. Its label becomes two consecutive localized
 * UI strings, textID and textID + 1, joined by ": ". Its child Complete_Text shows "Complete!"
 * only when the saved per-map completion flag is set. ChallengeMapHandler reads levelNumSD and
 * levelNumHD from this component to pick the scene to load.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeMapAdjustNameScript : MonoBehaviour {

	/// <summary>
	/// Build indices passed to Application.LoadLevel by ChallengeMapHandler: the HD one on Android
	/// and on the desktop, editor and web-player platforms it lists, the SD one otherwise.
	/// </summary>
	public int levelNumSD;
	public int levelNumHD;
	public int textID;
	
	public int challengeMapNum;
	// Use this for initialization
	public virtual void  Start (){
		
		//get the UIListItemContainer from this object
		UIListItemContainer tContainer = gameObject.GetComponent(typeof(UIListItemContainer)) as UIListItemContainer;
		
		//update it's text
		tContainer.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, textID) + ": " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, textID + 1);
		
		
		//check to see if this is complete
		
		string challengeMapComplete = "challengeCompleted" + challengeMapNum;
		
		// The key is per map, e.g. challengeMapNum 3 reads "challengeCompleted3".
		bool captured = PlayerPrefsX.GetBool(challengeMapComplete);
		
		Transform challengeCompleteText = transform.Find("Challenge Map/Complete_Text");
		
		SpriteText textField = challengeCompleteText.gameObject.GetComponent(typeof(SpriteText)) as SpriteText;
		
		if(captured)
		{
			textField.Text = "Complete!"; 
		}
		else
		{
			// Cleared explicitly so an uncompleted map shows no text at all.
			textField.Text = ""; 
		}
				
	}
}
