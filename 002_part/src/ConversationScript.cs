/*
 * On Start and on each enable, finds the conversation panel's background sprite and text under the
 * "EZ GUI" object, sets the background's colour, and fades the text in with iTween. OnEnable
 * repeats the background lookup when it is still unset, because Unity calls OnEnable before Start
 * when the object is first activated.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ConversationScript : MonoBehaviour {
	GameObject convoText;
	GameObject portrait;
	PackedSprite bgButton;
	GameObject ezGUI;

	public ConversationScript(){
	}

	public virtual void Awake() {
	
	}

	public virtual void Start() {
		Transform tr = null;
		ezGUI = GameObject.Find("EZ GUI");
		if (ezGUI) tr = ezGUI.transform.Find("Conversation Panel Manager/Background");
		if (tr) bgButton = (PackedSprite)tr.GetComponent(typeof(PackedSprite));
		if (bgButton) bgButton.SetColor(new Color(255, 255, 255, 255));
		
		if (ezGUI) tr = ezGUI.transform.Find("Conversation Panel Manager/Conversation/ConvoText");
		if (tr) convoText = tr.gameObject;
	}

	public virtual void OnEnable()
	{
		//fade in the box and text
		if (bgButton == null){
			Transform tr = null;
			ezGUI = GameObject.Find("EZ GUI");
			if (ezGUI) tr = ezGUI.transform.Find("Conversation Panel Manager/Background");
			if (tr) bgButton = (PackedSprite)tr.GetComponent(typeof(PackedSprite));
			if (bgButton) bgButton.SetColor(new Color(255, 255, 255, 255));
		}
		// With no background found, the fade is skipped and the text is left as it is.
		if (bgButton == null) return;
		
		bgButton.SetColor(new Color(255, 255, 255, 255));
		// Falls back to a scene-wide name search when Start has not cached the text yet.
		if (!convoText){
			convoText = GameObject.Find("ConvoText");
		}
		// FadeFrom starts the text at the values in the hash and animates it back to its current
		// state over 0.6 seconds.
		iTween.FadeFrom(convoText, iTween.Hash("alpha", 1f, "amount", 0f, "time", 0.6f));
	}

	public virtual void Update() {
	}
	
	public virtual void Main() {
	}
}
