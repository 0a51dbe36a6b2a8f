using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Four-slot version for player choices: 90-degree slots, index 0 to 3, and it also reports motion
/// with AbilityWheelRotate.
/// </summary>
public class SpherePlayerInputDelegate : MonoBehaviour
{
	void Start()
	{
		GameObject ezGUI = GameObject.Find("EZ GUI");
		sphereTransform = ezGUI.transform.Find("Sphere GUI Manager/Player GUI/Sphere");
		gDungeon = GameObject.Find("Dungeon");
	}
	
	public void SphereRotateDelegate( ref POINTER_INFO ptr ) 
	{		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// Clear out hold time from previous inputs
			timeHeld = 0;
			
			// The first drag is measured from the point where the press began.
			lastPosUsed = ptr.origPos;
			
			// Reset flag which handles when release occurs
			bHandleReleaseOnlyOnce = true;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			gDungeon.SendMessage("AbilityWheelRotate", true);
			
			// Get the difference of the position currently being touched
			float difference = ptr.devicePos.x - lastPosUsed.x;
			
			lastPosUsed = ptr.devicePos;
			
			// Set the rotation of the sphere
			sphereTransform.Rotate(Vector3.up * -difference);
			
			// Add how much time has been held
			timeHeld += difference;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
				 ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF )
		{
			// Example: timeHeld -100 gives 10, under half a 90-degree slot, so index moves on 1
			// and the sphere turns back 10 to rest at 90.
			float rotationMod = Mathf.Abs(timeHeld) % (360 / 4);
			
			Debug.Log("rotationMod: " + rotationMod);
			
			// Only the first of RELEASE and RELEASE_OFF after a press snaps the sphere and reports
			// the slot.
			if (bHandleReleaseOnlyOnce)
			{
				bHandleReleaseOnlyOnce = false;
			}
			else
			{
				return;
			}
			
			float rotateAmount;
			
			// Example: timeHeld 60 gives 60, past half a slot, so index gains 3 (one slot back)
			// and the sphere turns a further -30 to reach -90.
			if (rotationMod > (360f / 4f) / 2f)
			{
				if (timeHeld < 0)
				{
					rotateAmount = (360f / 4f) - rotationMod;
					index += (int)(Mathf.Abs(timeHeld) / (360 / 4) ) + 1;
					
					index = index % 4;
				}
				else
				{
					// Add 3 instead of -1 so that it wraps around properly
					index += 3 - (int)(timeHeld / (360 / 4)) % 4;
					
					index = index % 4;
				}
				
				// Rotate into the proper sector
				rotateAmount = (timeHeld < 0 ? (360f / 4f) - rotationMod : 
											  -((360f / 4f) - rotationMod) );
			}
			else
			{				
				if (timeHeld > 0)
				{
					index += 4 - (int)(timeHeld / (360 / 4)) % 4;
					index %= 4;
				}
				else
				{
					index += (int)(Mathf.Abs(timeHeld) / (360 / 4));
					index %= 4;
				}
				
				// Rotate back into the sector
				rotateAmount = (timeHeld < 0 ? -rotationMod : rotationMod); 
			}
			
			Debug.Log("Index: " + index);
			
			StartCoroutine( RotateObject( sphereTransform.position, sphereTransform.up, rotateAmount, 0.1f ) );
			
			gDungeon.SendMessage("PlayerWheelDescription", index);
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
			
			Debug.Log ("Current index = " + index + ", Button Number = " + buttonIndex);
			
			int indexDifference = 0;
			
			// If the button index is LESS than the current index,
			// we might have to take the long way around the sphere
			// to get to that button
			//
			// If the Button index (minus 1) is GREATER than 2, then we
			//  might also take the long way around - Figure out the closer number
			// 2 == 4 / 2
				
			if (buttonIndex - 1 < index)
			{
				indexDifference = (buttonIndex - 1) - index;
				// Example: index 3 and button 1 give -3 + 4 = 1, one slot forward; a 2-slot half
				// turn always goes the positive way.
				if (indexDifference <= -2)
					indexDifference += 4; 
			}
			else if (Mathf.Abs((buttonIndex - 1) - index) > 2)
			{
				indexDifference = -4 + ((buttonIndex - 1) - index);
			}
			else
			{
				indexDifference = (buttonIndex - 1) - index;
			}
			
			Debug.Log("buttonIndex: " + indexDifference + " buttonNumber: " + buttonIndex);
			
			if (buttonIndex - 1 != index)
			{
				index = buttonIndex - 1;
			
				StartCoroutine( RotateObject( sphereTransform.position, sphereTransform.up, 90 * indexDifference, 0.2f ) );
				
				gDungeon.SendMessage("PlayerWheelDescription", index);
			}
			else
			{
				// Tapping the selected slot at once reverses any drag turn since the press, marks
				// the wheel still and sends ClosePlayerWheel instead of turning.
				Debug.Log("timeHeld: " + timeHeld);
				sphereTransform.RotateAround( sphereTransform.position, sphereTransform.up, timeHeld );
				gDungeon.SendMessage("AbilityWheelRotate", false);
				
				gDungeon.SendMessage("ClosePlayerWheel", index);
			}
		}
	}
	
	/// <summary>
	/// The SmoothStep increments sum to rotateAmount, and calls running at once add their turns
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
	/// Moves one slot: left turns -90 degrees, right +90, including the wrap between slots 1 and 4.
	/// </summary>
	public void RotateSphere(bool left)
	{
		int tempIndex = index + 1;
		
		// Right and left should be phrased as CL and CCL
		if (left)
		{
			tempIndex--;
			if (tempIndex < 1)
				tempIndex = 4;
		}
		else
		{
			tempIndex++;
			if (tempIndex > 4)
				tempIndex = 1;
		}
		
		int indexDifference = 0;
		
		// If the button index is LESS than the current index,
		// we might have to take the long way around the sphere
		// to get to that button
		//
		// If the Button index (minus 1) is GREATER than 2, then we
		//  might also take the long way around - Figure out the closer number
		// 2 == 4 / 2
			
		if ((tempIndex - 1) < index)
		{
			indexDifference = (tempIndex - 1) - index;
			if (indexDifference <= -2)
				indexDifference += 4; 
		}
		else if (Mathf.Abs((tempIndex - 1) - index) > 2)
		{
			indexDifference = -4 + ((tempIndex - 1) - index);
		}
		else
		{
			indexDifference = (tempIndex - 1) - index;
		}
		
		index = tempIndex - 1;
		
		StartCoroutine(RotateObject(sphereTransform.position, sphereTransform.up, 90 * indexDifference, 0.2f));
			
		gDungeon.SendMessage("PlayerWheelDescription", index);
	}
	
	/// <summary>
	/// Sets the slot without turning the sphere.
	/// </summary>
	public void SetPlayerIndex( int num )
	{
		Debug.Log ("Setting index to " + num);
		index = num;
	}
	
	public float timeHeld;
	private int index;
	private Transform sphereTransform;
	private Vector3 lastPosUsed;
	private GameObject gDungeon;
	private bool bHandleReleaseOnlyOnce = true;
}
