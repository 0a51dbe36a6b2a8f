using UnityEngine;

[System.Serializable]
public class CreditsScript : MonoBehaviour {

	public UIScrollList scrollList;
	
	private float scrollPos;
	
	// Use this for initialization
	public virtual void  Start (){
		scrollList.ScrollPosition = 0;
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		
			// Advances 0.025 of the list per second, so a full scroll takes 40 seconds.
			scrollPos += Time.deltaTime / 1f * 0.025f;
		scrollList.ScrollListTo(scrollPos);
		
	}
	
	
	public virtual void  StartOver (){
		scrollPos = 0;
	}
}
