/*
 * Replays the PackedSprite's animation 0 each time the object is enabled again, but not on the
 * first enable after Awake.
 */
using UnityEngine;

[System.Serializable]
public class RestartPathAnim : MonoBehaviour {
	PackedSprite gPackedSprite;
	bool bFirstTime;
	
	public virtual void Awake() {
		gPackedSprite = (PackedSprite)GetComponent(typeof(PackedSprite));
		bFirstTime = true;
	}
	
	public virtual void OnEnable() {
		if(gPackedSprite && bFirstTime == false) gPackedSprite.PlayAnim(0);
		bFirstTime = false;

	}
}
