/*
 * Fades a target's _TintColor alpha up to maxAlpha and back down, then destroys this object.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public partial class Shield : MonoBehaviour
{
	public GameObject target;
	public float startDelay;
	public float middlePause;
	public float fadeDuration;
	public float maxAlpha;
	public int fadeDirection;
	public float myAlpha;
	public Color crystalColor;

	public Shield ()
	{
		fadeDirection = 1;
	}

	public virtual void  Start ()
	{
		// Alpha starts at zero so the fade-in begins fully transparent.
		crystalColor = target.renderer.material.GetColor("_TintColor");
		crystalColor.a = 0;
		target.renderer.material.SetColor("_TintColor", crystalColor);

		StartCoroutine(FadeAlpha());
	}
	
	public virtual IEnumerator FadeAlpha ()
	{
		yield return new WaitForSeconds (startDelay);
		for (;;) {
			// Alpha changes by 1 over fadeDuration seconds, so with fadeDuration 2 and maxAlpha
			// 0.5 it takes about 1 second to rise and 1 to fall.
			myAlpha += ((Time.deltaTime / fadeDuration) * fadeDirection);
			crystalColor.a = myAlpha;
			target.renderer.material.SetColor("_TintColor", crystalColor);
			if (myAlpha > maxAlpha) {
				// The slight overshoot past maxAlpha stays visible during the pause before alpha
				// is clamped and the direction reversed.
				yield return new WaitForSeconds (middlePause);
				myAlpha = maxAlpha;
				fadeDirection = -1;
			}
			if (myAlpha < 0) {
				// Once alpha drops below zero the object is destroyed and the loop ends.
				DestroyImmediate (gameObject);
				break;
			}
			yield return null;
		}
	}
	
	public virtual void  Main ()
	{
	}
}
