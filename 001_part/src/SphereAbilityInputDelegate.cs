using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// index is the selected slot, 0 to 5, while button names count 1 to 6.
/// </summary>
public class SphereAbilityInputDelegate : MonoBehaviour
{
	void Start()
	{
		GameObject ezGUI = GameObject.Find("EZ GUI");
		sphereTransform = ezGUI.transform.Find("Sphere GUI Manager/Ability GUI/Sphere");
		gDungeon = GameObject.Find("Dungeon");
	}
	
	public void SphereRotateDelegate( ref POINTER_INFO ptr ) 
	{		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// Clear out hold time from previous inputs
			timeHeld = 0;
			
			lastPosUsed = ptr.origPos;
			
			// Reset flag which handles when release occurs
			bHandleReleaseOnlyOnce = true;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			gDungeon.SendMessage("AbilityWheelRotate", true);
			
			// Get the difference of the position currently being touched
			float difference = ptr.devicePos.x - lastPosUsed.x;
			
			// One pixel of horizontal drag turns the sphere one degree, so timeHeld is the net
			// turn in degrees, opposite in sign.
			lastPosUsed = ptr.devicePos;
			
			// Set the rotation of the sphere
			sphereTransform.Rotate(Vector3.up * -difference);
			
			// Add how much time has been held
			timeHeld += difference;
			
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
				 ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF )
		{
			// Degrees past the last 60-degree boundary. Example: timeHeld -100 gives 40, over half
			// a slot, so index moves on 2 and the sphere turns 20 more to reach 120.
			float rotationMod = Mathf.Abs(timeHeld) % (360 / 6);
			
			Debug.Log("rotationMod: " + rotationMod);
			
			// RELEASE and RELEASE_OFF may both arrive for one press; only the first snaps the
			// sphere and reports the slot.
			if (bHandleReleaseOnlyOnce)
			{
				bHandleReleaseOnlyOnce = false;
			}
			else
			{
				return;
			}
			
			float rotateAmount;
			
			if (rotationMod > (360f / 6f) / 2f)
			{
				if (timeHeld < 0)
				{
					rotateAmount = (360f / 6f) - rotationMod;
					index += (int)(Mathf.Abs(timeHeld) / (360 / 6) ) + 1;
					
					// Debug
					Debug.Log("1 - index: " + index);
					
					index = index % 6;
				}
				else
				{
					// Add 5 instead of -1 so that it wraps around properly
					index += 5 - (int)(timeHeld / (360 / 6)) % 6;
					
					Debug.Log("2 - index: " + index);
					
					index = index % 6;
				}
				
				// Rotate into the proper sector
				rotateAmount = (timeHeld < 0 ? (360f / 6f) - rotationMod : -((360f / 6f) - rotationMod) ); 
			}
			else
			{				
				// Under half a slot the sphere turns back. Example: timeHeld 70 gives rotationMod
				// 10, index plus 5 (one slot back) and a 10-degree return, 60 in all.
				if (timeHeld > 0)
				{
					index += 6 - (int)(timeHeld / (360 / 6)) % 6;
					index %= 6;
				}
				else
				{
					index += (int)(Mathf.Abs(timeHeld) / (360 / 6));
					index %= 6;
				}
				
				// Rotate back into the sector
				rotateAmount = (timeHeld < 0 ? -rotationMod : rotationMod); 
			}
			
			Debug.Log("Index: " + index);
			
			StartCoroutine( RotateObject( sphereTransform.position, sphereTransform.up, rotateAmount, 0.1f ) );

			gDungeon.SendMessage("AbilityWheelDescription", index);
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (ptr.targetObj.gameObject.name == "DragButton")
			{
				StartCoroutine( RotateObject( sphereTransform.position, sphereTransform.up, -timeHeld, 0.1f ) );
				return;
			}
			
			// Buttons use naming convention "Button #"
			int buttonIndex = int.Parse(ptr.targetObj.gameObject.name.Substring(6));
			
			int indexDifference = 0;
			
			// If the button index is LESS than the current index,
			// we might have to take the long way around the sphere
			// to get to that button
			//
			// If the Button index (minus 1) is GREATER than 3, then we
			//  might also take the long way around - Figure out the closer number
			// 3 == 6 / 2
				
			if (buttonIndex - 1 < index)
			{
				indexDifference = (buttonIndex - 1) - index;
				// Example: index 5 and button 1 give -5 + 6 = 1, one slot forward. A 3-slot half
				// turn always goes the positive way.
				if (indexDifference <= -3)
					indexDifference += 6; 
			}
			else if (Mathf.Abs((buttonIndex - 1) - index) > 3)
			{
				indexDifference = -6 + ((buttonIndex - 1) - index);
			}
			else
			{
				indexDifference = (buttonIndex - 1) - index;
			}
			
			Debug.Log("buttonIndex: " + indexDifference + " buttonNumber: " + buttonIndex);
			
			// Make sure we aren't dealing with the same index
			if (buttonIndex - 1 != index)
			{
				index = buttonIndex - 1;
			
				// Sphere always has 6 buttons, so index difference is location difference			
				StartCoroutine( RotateObject( sphereTransform.position, sphereTransform.up, 60 * indexDifference, 0.2f ) );
				
				gDungeon.SendMessage("AbilityWheelDescription", index);
			}
		}
	}
	
	/// <summary>
	/// Eases the sphere through rotateAmount degrees over rotateTime seconds. SmoothStep clamps at
	/// 1, so the increments sum to rotateAmount, and calls running at once add their turns
	/// together.
	/// </summary>
	private IEnumerator RotateObject( Vector3 point, Vector3 axis, float rotateAmount, float rotateTime )
	{
		gDungeon.SendMessage("AbilityWheelRotate", true);
		float step = 0;
		float rate = 1 / rotateTime;
		float smoothStep = 0;
		float lastStep = 0;
		
		while ( step < 1 )
		{
			step += Time.deltaTime * rate;
			smoothStep = Mathf.SmoothStep( 0, 1, step );
			sphereTransform.RotateAround( point, axis, rotateAmount * ( smoothStep - lastStep ) );
			lastStep = smoothStep;
			
			yield return null;
		}
		
		if ( step > 1 ) {
			sphereTransform.RotateAround( point, axis, rotateAmount * ( 1 - lastStep ) );
		}
		
		gDungeon.SendMessage("AbilityWheelRotate", false);
	}
	
	/// <summary>
	/// Moves one slot: left turns -60 degrees, right +60, including the wrap between slots 1 and 6.
	/// </summary>
	public void RotateSphere(bool left)
	{
		int tempIndex = index + 1;
		
		// Right and left should be phrased as CL and CCL
		if (left)
		{
			tempIndex--;
			if (tempIndex < 1)
				tempIndex = 6;
		}
		else
		{
			tempIndex++;
			if (tempIndex > 6)
				tempIndex = 1;
		}
		
		int indexDifference = 0;
		
		// If the button index is LESS than the current index,
		// we might have to take the long way around the sphere
		// to get to that button
		//
		// If the Button index (minus 1) is GREATER than 3, then we
		//  might also take the long way around - Figure out the closer number
		// 3 == 6 / 2
			
		if ((tempIndex - 1) < index)
		{
			indexDifference = (tempIndex - 1) - index;
			if (indexDifference <= -3)
				indexDifference += 6; 
		}
		else if (Mathf.Abs((tempIndex - 1) - index) > 3)
		{
			indexDifference = -6 + ((tempIndex - 1) - index);
		}
		else
		{
			indexDifference = (tempIndex - 1) - index;
		}
		
		index = tempIndex - 1;
		
		StartCoroutine(RotateObject(sphereTransform.position, sphereTransform.up, 60 * indexDifference, 0.2f));
			
		gDungeon.SendMessage("AbilityWheelDescription", index);
	}
	
	public void SetAbilityIndex( int num )
	{
		index = num;
	}
	
	public float timeHeld;
	private int index;
	private Transform sphereTransform;
	private Vector3 lastPosUsed;
	private GameObject gDungeon;
	private bool bHandleReleaseOnlyOnce = true;
}
