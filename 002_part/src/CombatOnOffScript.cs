/*
 * Drives the on-screen banner that announces combat starting or ending and the chapter intro,
 * using iTween for movement and fades. TurnOn blocks input, silences background music, plays a cue
 * and springs the banner into view. QueuedIntro and ChapterIntro show the chapter title and fade
 * the banner in from transparent. Both paths chain through iTween onComplete to Finish and then
 * ResetAlpha. ResetAlpha restores the music, parks the banner, turns the HUD back on, may fire the
 * level's opening event, and hands control back to the DungeonMaster's event queue. Start has to
 * run first, because it looks up the text components and the music source.
 */
using System;
using UnityEngine;
 
[System.Serializable]
public class CombatOnOffScript : MonoBehaviour {

	SpriteText convoText = null;
	SpriteText subText = null;
	GameObject subTextGO = null;
	GameObject portrait = null;
	GameObject ezGUI  = null;
	protected DungeonMaster gDM;
	
	/// <summary>
	/// Music volume saved before silencing; ResetAlpha restores it after non-intro banners.
	/// </summary>
	private float tempMusicVol=0.0f;
	
	private AudioSource musicAudioSource;
	private GameObject bgMusic;
	
	/// <summary>
	/// Set only by QueuedIntro and never cleared in this class, so every later ResetAlpha call also
	/// takes the intro branches.
	/// </summary>
	private bool levelIntro;
	
	public virtual void  Awake (){
		Debug.Log("CombatOnOff - Awake()");
	}
	
	// Use this for initialization
	public virtual void  Start (){
		Debug.Log("CombatOnOff - Start()");
		ezGUI = GameObject.Find("EZ GUI");
		
		GameObject gameManagerGO = GameObject.Find("Dungeon");
		
		gDM = gameManagerGO.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		
		// The sub text child is optional here; ChapterIntro falls back to a scene-wide search by
		// name if it was not found.
		Transform subTextTransform = transform.Find("CombatSubText");
			
			if(subTextTransform)
		subText = subTextTransform.GetComponent(typeof(SpriteText)) as SpriteText;
		
		
		if (subText)
				subText.Hide(true);
		
		convoText = transform.GetComponent(typeof(SpriteText)) as SpriteText;
		if (convoText)
			convoText.Hide(true);
		
		bgMusic = GameObject.Find("BG Music");
		musicAudioSource = bgMusic.GetComponent(typeof(AudioSource)) as AudioSource;
		
		
		// Full volume is the default to restore if ResetAlpha runs before any silencing has saved
		// a real value.
		tempMusicVol = 1.0f;
	}
	
	public virtual void  TurnOn (){
		// Finds the DungeonMaster if Start has not set it yet.
		if(!gDM)
		{
			GameObject tempDM = GameObject.Find("Dungeon");
			gDM = tempDM.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
		}
		gDM.SetBlockInput(true);
		
		// Combat-begun sound with texts 105/106 when bFreeMove is false; combat-ended sound with
		// texts 107/108 when it is true.
		if (!gDM.bFreeMove)
		{
			if (musicAudioSource)
			{
				tempMusicVol = musicAudioSource.volume;
				musicAudioSource.volume = 0;
			}
			audio.volume = PlayerPrefsScript.soundVol;
			audio.PlayOneShot(gDM.gameSoundEffects.combatBegun);
			convoText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 105);
			subText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 106);
				convoText.Hide(false);
				subText.Hide(false);
			// Springs the banner to y 45 over 1.5 s; onComplete calls Finish, which starts the
			// fade-out chain.
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0,45,400),"time", 1.5f, "easeType", iTween.EaseType.spring, "onComplete", "Finish"));
		}
		else
		{
			tempMusicVol = musicAudioSource.volume;
			musicAudioSource.volume = 0;
			// The end-of-combat cue plays at the music volume setting, not at soundVol.
			audio.volume = PlayerPrefsScript.musicVol;
			audio.PlayOneShot(gDM.gameSoundEffects.combatEnded);
		
			convoText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 107);
			subText.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, 108);
		
			convoText.Hide(false);
			subText.Hide(false);
			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0,45,400),"time", 1.5f, "easeType", iTween.EaseType.spring, "onComplete", "Finish"));
		}
		
		
	}
	
	public virtual void  QueuedIntro (){
		
		levelIntro = true;
		
		// A chapterIntroMainID below 0 means no title: the intro still runs its fades and HUD
		// handling, with empty text.
		if (gDM.chapterIntroMainID > -1)
			ChapterIntro(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, gDM.chapterIntroMainID), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.UI, gDM.chapterIntroSubTextID));
		else
			ChapterIntro("", "");
	}
	
	public virtual void ChapterIntro( string mainTextString ,   string subTextString  ){
		
		Debug.Log("main: "+ mainTextString + " sub: " + subTextString + ", " + gDM.gameWasLoaded);
		// ResetAlpha later calls SetMainHUD(true, true, true) to undo this.
		gDM.myGUI.SetMainHUD(false, false, true);
	
		if (musicAudioSource && gDM.gameSoundEffects.levelBegun)
		{
			tempMusicVol = musicAudioSource.volume;
			musicAudioSource.volume = 0;
			audio.volume = PlayerPrefsScript.soundVol;
			
			if (gDM.gameSoundEffects.levelBegun)
				audio.PlayOneShot(gDM.gameSoundEffects.levelBegun);
		}
		if (convoText == null)
			convoText = transform.GetComponent(typeof(SpriteText)) as SpriteText;
		
		if (subText == null)
		{
			GameObject subTextGO = GameObject.Find("CombatSubText");
			subText = subTextGO.GetComponent(typeof(SpriteText)) as SpriteText;
		}
		if (convoText && subText)
		{
			convoText.Text = mainTextString;
			subText.Text = subTextString;
			
			convoText.Hide(false);
			subText.Hide(false);
		}
		// The camera fades to clear only for a loaded game or for a level with no opening event.
		if (gDM.gameWasLoaded || !gDM.eventAtStart)
		{
			iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 3f, "delay", .2f ));
		}
		Vector3 introPos = gameObject.transform.position;
		// Puts the banner at y 45, the same height TurnOn moves it to, before fading it in from
		// alpha 0 over 3 s.
		introPos.y = 45;
		gameObject.transform.position = introPos;
		
		iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0f, "time", 3f, "delay", .2f, "onComplete", "Finish"));
	}
	
	/// <summary>
	/// Fades out over 0.6 s, then ResetAlpha runs.
	/// </summary>
	public virtual void  Finish (){
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", .6f, "onComplete", "ResetAlpha"));
	}
	
	public virtual void  ResetAlpha (){
		
		
		// Music returns only for a loaded game or an intro with no opening event. An intro uses
		// the saved musicVol preference; otherwise the volume saved when silencing is used. In any
		// other case this method leaves music at 0.
		if (gDM.gameWasLoaded || (levelIntro && !gDM.eventAtStart))
		{
			Debug.Log("Resetting music after chapter intro");
			if (levelIntro)
				iTween.AudioTo(bgMusic, PlayerPrefs.GetFloat("musicVol"), 1, 1);
			else
				iTween.AudioTo(bgMusic, tempMusicVol, 1, 1);
		}
		Vector3 restPos = transform.position;
		// Moves the banner to y 640 to park it between uses.
		restPos.y = 640;
		transform.position = restPos;
		
		// Alpha goes back to 1 so the next appearance does not start invisible.
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1.0f, "time", .1f));
		// The HUD comes back only when no GUI event is running. For an intro it also requires a
		// loaded game or no opening event.
		if ( (gDM.myGUI.GetCurrentEvent() && !gDM.myGUI.GetCurrentEvent().EventRunning()) || 
				!gDM.myGUI.GetCurrentEvent())
			if (!levelIntro || gDM.gameWasLoaded || (levelIntro && !gDM.eventAtStart))
				gDM.myGUI.SetMainHUD(true, true, true);
		// The level's opening event starts once, after the intro, and eventAtStart is cleared so
		// it cannot start again.
		if (gDM.eventAtStart && !gDM.gameWasLoaded)
		{
			gDM.myGUI.BeginEvent(gDM.eventToTrigger);
			gDM.eventAtStart = false;
		}
		
		// Every banner ends by reporting the intro finished and pulling the next queued event.
		gDM.FinishIntro();
		gDM.NextEventFromQueue();
	}
}
