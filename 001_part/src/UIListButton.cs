using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("EZ GUI/Controls/List Button")]
public class UIListButton : UIListItem {
	
	//	p o i n t e r   E v e n t   H a n d l e r
	//	This is called by the UIManager whenever the pointer interacts with this control
	public override void OnInput( ref POINTER_INFO ptr ) {
		if( deleted ) return; // In case the game object has not been removed yet
		if( !m_controlIsEnabled ) { DoNeccessaryInput(ref ptr); return; }
		
		// if the finger moves a certain distance away from where it initially touched the control,
		// we will treat it as being a drag gesture, not a tap
		if(list != null && Vector3.SqrMagnitude(ptr.origPos - ptr.devicePos) > list.dragThreshold * list.dragThreshold)
		{
			ptr.isTap = false;
			
			// if it's a tap event, modify it so it can't be a tap since it is behaving like a drag event
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		}
		else 
			ptr.isTap = true;
		
		if( inputDelegate != null ) // Did the user set an input delegate method?
			inputDelegate( ref ptr ); // Call the delegate method
		
		// This is checked again after the delegate runs, so a delegate that disables the control
		// stops any further handling.
		if( !m_controlIsEnabled ) { DoNeccessaryInput(ref ptr); return; }
		switch( ptr.evt ) { // What happened?
		case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
			// A held pointer with no new event still feeds the list's drag.
			if( ptr.active && list != null) list.ListDragged(ptr);
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE: // Pointer moved over this control
			if( soundOnOver != null && m_ctrlState != CONTROL_STATE.OVER ) soundOnOver.PlayOneShot(soundOnOver.clip); // Play sound if there is one
			SetControlState( CONTROL_STATE.OVER ); // Change control state (and therefore its display info)
			break;
		case POINTER_INFO.INPUT_EVENT.DRAG: // User is dragging touch or mouse button is down and cursor is moving over control
			// Past the threshold, the button looks unpressed and the list scrolls. Within it, the
			// button stays pressed.
			if(!ptr.isTap){ 
				// change control state back to normal, so it appears as if a button is not being pressed when dragging (and not tapping)
				SetControlState( CONTROL_STATE.NORMAL ); // Change control state (and therefore its display info)
				if(list != null) list.ListDragged(ptr);
			}
			else SetControlState( CONTROL_STATE.ACTIVE );
			break;
		case POINTER_INFO.INPUT_EVENT.PRESS: // Happens once when mouse or touch button is first pressed down on this control
			SetControlState( CONTROL_STATE.ACTIVE );
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE: // Pointer was released (touch phase stopped or mouse button released)
		case POINTER_INFO.INPUT_EVENT.TAP: // Touch only, user quickly pressed and released finger over this control
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF: // Touch or mouse button released off of this control (canceled interaction with control)
			// Only a real tap reports a click, but every kind of release ends the list's drag.
			if(list != null && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) list.DidClick(this);
			if(list != null) list.PointerReleased();
			// Figure out what state this control should be set to (control could be up [meaning the user lifted their finger] or could be down [mouse button released] still
			// (i.e., when the programmer sets ctrl state to down, the control should still return to it's normal state once the mouse button is released even if the cursor does not move off the control))
			if( (ptr.type != POINTER_INFO.POINTER_TYPE.TOUCHPAD) && ptr.hitInfo.collider == collider ) // Touch of mouse cursor is over control (doesn't matter if this is for real mice or touch pads)
				SetControlState( CONTROL_STATE.OVER );
			else // Touch was released off control, or the mouse cursor has wandered off of the control before the mouse button was released
				SetControlState( CONTROL_STATE.NORMAL );
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF: // Pointer moved off this control
			SetControlState( CONTROL_STATE.NORMAL );
			break;
		}
		// Wheel input goes to the list, except from RAY pointers.
		if(list != null && ptr.inputDelta.z != 0 && ptr.type != POINTER_INFO.POINTER_TYPE.RAY) list.ScrollWheel(ptr.inputDelta.z);
		if( Container != null ) // There is a container associated with this control, so pass it along
		{
			ptr.callerIsControl = true; // Yes, this call came from a control (as opposed to a container), pass it along
			Container.OnInput( ptr );
		}
		// With repeat on, this fires on every input while ACTIVE. Otherwise it fires only on
		// whenToInvoke.
		if((repeat == true && m_ctrlState == CONTROL_STATE.ACTIVE) || (repeat == false && ptr.evt == whenToInvoke) )
		{
			if(ptr.evt == whenToInvoke && soundOnClick != null) 
			{
				// If "soundVol" was never saved, GetFloat returns 0 and the click is silent.
				soundOnClick.volume = PlayerPrefs.GetFloat("soundVol");
				soundOnClick.PlayOneShot(soundOnClick.clip); // Play sound if there is one
			}
			if( scriptWithMethodToInvoke != null ) scriptWithMethodToInvoke.Invoke( methodToInvoke, delay );
			if( changeDelegate != null ) changeDelegate( this );
		}
	}
	
	//	c r e a t e
	//	This is a convenient alternative to using the 'new' operator
	//	Use this to add this Control to a game object at runtime
	public new static UIListButton Create( string name, Vector3 pos )
	{
		// This hides the base Create so that the caller gets a UIListButton on a new root
		// GameObject.
		GameObject go = new GameObject();
		go.name = name;
		go.transform.position = pos;
		return (UIListButton)go.AddComponent(typeof( UIListButton )); // Create Button object
	}
	
	public new static UIListButton Create( string name, Vector3 pos, Quaternion rotation )
	{
		GameObject go = new GameObject();
		go.name = name;
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIListButton)go.AddComponent(typeof( UIListButton )); // Create Button object
	}
}
