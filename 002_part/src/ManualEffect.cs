/*
 * Shows a one-shot effect on demand for timeToEmit seconds. The renderer is hidden on Awake.
 * Activate, run as a coroutine, picks the first match among both emitters, emitter1 alone or the
 * renderer. It switches that choice on, waits, then switches it off.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public partial class ManualEffect : MonoBehaviour
{
	public ParticleEmitter emitter1;
	public ParticleEmitter emitter2;
	public SkinnedMeshRenderer renderer1;
	public float timeToEmit;

	public ManualEffect ()
	{
		timeToEmit = 2;
	}

	public virtual void  Awake ()
	{
		if (renderer1)
			renderer1.enabled = false;
	}
	
	public virtual IEnumerator Activate ()
	{
		Debug.Log ("Activating Manual Effect");
		if (emitter1 && emitter2) {
			emitter1.emit = true;
			emitter2.emit = true;
			yield return new WaitForSeconds (timeToEmit);
			emitter1.emit = false;
			emitter2.emit = false;
		} else if (emitter1) {
			emitter1.emit = true;
			yield return new WaitForSeconds (timeToEmit);
			emitter1.emit = false;
		} else if (renderer1) {
			renderer1.enabled = true;
			yield return new WaitForSeconds (timeToEmit);
			renderer1.enabled = false;
		}
	}
	
	public virtual void  Main ()
	{
	}
}
