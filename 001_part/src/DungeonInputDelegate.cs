/*
 * Reacts to pointer events from a slider and a button on the same GameObject. Slider events play
 * its sound at the slider's volume when the pointer lets go, while button events add up hold time
 * and invoke "AbilityPanel" on the button's target script after a long hold.
 */
using UnityEngine;


public class DungeonInputDelegate : MonoBehaviour {
	
	UISlider effectsSlider;
	UIButton abilityButton;
	
	bool btnHeld = false;
	bool dontDoTwice = false;
	float timeHeld = 0.0f;
	
	void Start () {
		// Both components are fetched once here, so neither callback works before Start has run.
		effectsSlider = (UISlider)GetComponent(typeof(UISlider));
		abilityButton = (UIButton)GetComponent(typeof(UIButton));
	}
	
	void Update () {
	}
	
	public void SoundEffectsDelegate(ref POINTER_INFO ptr){
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			// Volume is set before Play so the sound uses the slider's current value.
			effectsSlider.audio.volume = effectsSlider.Value;
			effectsSlider.audio.Play();
		}
	}

	public void AbilitySelectDelegate(ref POINTER_INFO ptr){
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			timeHeld = 0.0f;
			btnHeld = true;
		}
		else if (btnHeld && (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)) {
			// Hold time grows by one frame's deltaTime for each NO_CHANGE or MOVE event.
			timeHeld += Time.deltaTime;
		}
		else if (btnHeld && (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)) {
			dontDoTwice = false;
			btnHeld = false;
		}
		
		// Runs once per hold, and dontDoTwice is cleared only on release, release-off or tap. It needs strictly
		// over 0.5s, so 30 frames at 1/60s is not enough.
		if(btnHeld && timeHeld > 0.5f && !dontDoTwice) {
			dontDoTwice = true;
			abilityButton.scriptWithMethodToInvoke.Invoke("AbilityPanel", abilityButton.delay);
		}
	}
	
	public bool GetDontDoTwice() {
		return dontDoTwice;
	}
	
	public float GetTimeHeld() {
		return timeHeld;
	}
}
