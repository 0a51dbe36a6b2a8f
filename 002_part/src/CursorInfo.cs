/*
 * Lifts the cursor by a fixed height while the wall or secret door under it does not block sight,
 * and drops it back afterwards. bAboveWall records whether the lift is applied, so it is added and
 * removed only once. SetCurrentWall picks which component to watch and reruns Update at once.
 * SetHidden switches the renderer.
 */
using UnityEngine;

[System.Serializable]
public class CursorInfo : MonoBehaviour
{
	WallInfo gCurrentWall;
	SecretDoorInfo gCurrentSecret;
	bool bAboveWall;
	float gWallHeight;
	bool bCursorHidden;
	
	public CursorInfo(){
		gWallHeight = 16;
	}
	
	// Use this for initialization
	public virtual void  Awake (){
		gameObject.layer = 19;
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		bool bBlockingSight = false;
		// && binds tighter than ||, so this is true when a wall is set and not blocking, or a
		// secret door is set and not blocking.
		if (gCurrentWall && !(gCurrentWall.GetBlockingSight()) || gCurrentSecret && !(gCurrentSecret.GetBlockingSight())) {
			bBlockingSight = true;
		}
		// With y = 0 the cursor moves to 16, and returns to 0 once sight is blocked again or
		// nothing is set.
		if (bBlockingSight && !bAboveWall) {
			bAboveWall = true;
			float NewY = transform.position.y + gWallHeight;
			Vector3 newPosition = transform.position;
			newPosition.y = NewY;
			transform.position = newPosition;
		} else if (!bBlockingSight && bAboveWall) {
			bAboveWall = false;
			float NewY = transform.position.y - gWallHeight;
			Vector3 newPosition = transform.position;
			newPosition.y = NewY;
			transform.position = newPosition;			
		}
	}
	
	/// <summary>
	/// WallInfo is checked first, so a transform carrying both components counts as a wall. A null
	/// transform, or one with neither component, clears both fields.
	/// </summary>
	public virtual void SetCurrentWall(Transform thisWall){
		if (thisWall) {
			WallInfo wallInfo = (WallInfo)thisWall.GetComponent(typeof(WallInfo));
			if (wallInfo) {
				gCurrentWall = wallInfo;
				gCurrentSecret = null;
				Update();
				return;
			}
			SecretDoorInfo secretInfo = (SecretDoorInfo)thisWall.GetComponent(typeof(SecretDoorInfo));
			if (secretInfo) {
				gCurrentWall = null;
				gCurrentSecret = secretInfo;
				Update();
				return;
			}
		}
		gCurrentWall = null;
		gCurrentSecret = null;
		Update();
	}
	
	public virtual bool IsHidden(){
		return bCursorHidden;
	}
	
	/// <summary>
	/// Records the flag and flips the renderer only when its state differs from the request.
	/// </summary>
	public virtual void SetHidden(bool hidden){
		bCursorHidden = hidden;
		if (bCursorHidden){
			if (transform.renderer.enabled){
				transform.renderer.enabled = false;
			}else{
				return;
			}
		}else if (bCursorHidden == false){
			if (!transform.renderer.enabled){
				transform.renderer.enabled = true;
			}else{
				return;
			}
		}
	}
}
