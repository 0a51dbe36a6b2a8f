/*
 * Tracks one touch by finger id, storing its latest Touch, a dirty flag that Update sets and Clean
 * clears, and the time accumulated since the first touch.
 */
using UnityEngine;

[System.Serializable]
public class TouchTracker  {
	public int fingerId;
	public Touch touch;
	public bool isDirty;
	public float totalTime;
	public Touch firstTouch;
	Transform cube;
	Camera cameraC;
    public TouchTracker (Touch firstTouch) {
		fingerId = firstTouch.fingerId;
		this. firstTouch = firstTouch;
		Begin ();
		Update (firstTouch);
    }
	
    public virtual void Update (Touch touch) {
		this.touch = touch;
		isDirty = true;
		// Adds one frame's delta per Update call, and the constructor already makes the first
		// call.
		totalTime += Time.deltaTime;
    }
	
    public virtual void Clean () {
		isDirty = false;
    }
	
    public virtual void Begin () {
		cameraC = Camera.main;
    }
	
    public virtual void End () {
		Vector2 v = touch.position - firstTouch.position;
		v /= totalTime;
    }
}
