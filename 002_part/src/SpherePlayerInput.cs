/*
 * Binds the player wheel's drag button and four sphere buttons to one rotate handler, then ends a
 * wheel choice by turning the sphere and messaging Dungeon. Start reads Player GUI and its
 * SphereDelegate child, whose SpherePlayerInputDelegate supplies both the handler and the timeHeld
 * angle. SelectItem and CancelItem differ only in the value sent with ClosePlayerWheel: 1 for
 * select, -1 for cancel.
 */
using UnityEngine;

[System.Serializable]
public class SpherePlayerInput : MonoBehaviour
{
    private UIButton sphereDragButton;
    private UIButton button1;
    private UIButton button2;
    private UIButton button3;
    private UIButton button4;
    /// <summary>
    /// Assigned in Start. SelectItem and CancelItem read its timeHeld, so Start must run first.
    /// </summary>
    private SpherePlayerInputDelegate sphereDelegate;
	
	public virtual void Start()
	{
		GameObject gui			= GameObject.Find("Player GUI");
		GameObject ez			= GameObject.Find("EZ GUI");
	    Transform dragTransform = gui.transform.Find("DragButton");
		Transform sphereTransform = gui.transform.Find("SphereDelegate");
		sphereDelegate = sphereTransform.GetComponent(typeof(SpherePlayerInputDelegate)) as SpherePlayerInputDelegate;
		
		if (dragTransform)
			sphereDragButton = dragTransform.GetComponent(typeof(UIButton)) as UIButton;
		if (sphereDragButton)
			sphereDragButton.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
	
		// This wheel has one group of four buttons, at Sphere/ContainerN/ButtonN. A missing
		// transform or UIButton just leaves that button unbound.
		var b1Transform = gui.transform.Find("Sphere/Container1/Button1");
		if (b1Transform)
			button1 = b1Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button1)
			button1.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

		        var b2Transform = gui.transform.Find("Sphere/Container2/Button2");
		if (b2Transform)
			button2 = b2Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button2)
			button2.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

				var b3Transform = gui.transform.Find("Sphere/Container3/Button3");
		if (b3Transform)
			button3 = b3Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button3)
			button3.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

				var b4Transform = gui.transform.Find("Sphere/Container4/Button4");
		if (b4Transform)
			button4 = b4Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button4)
			button4.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
	}	
 
    /// <summary>
    /// Finds the sphere under the Player GUI path (the player wheel) and sends AbilityWheelRotate.
    /// </summary>
    public virtual void SelectItem()
    {
        // Before the messages, the sphere is turned by timeHeld degrees about its up axis.
        // ClosePlayerWheel then receives 1.
        Transform sphereTransform = null;

		GameObject gui = GameObject.Find("EZ GUI");
		GameObject dungeon = GameObject.Find("Dungeon");
		 sphereTransform = gui.transform.Find("Sphere GUI Manager/Player GUI/Sphere");


		sphereTransform.RotateAround(sphereTransform.position, sphereTransform.up, sphereDelegate.timeHeld);


		dungeon.SendMessage("AbilityWheelRotate", false);
	
		dungeon.SendMessage("ClosePlayerWheel", 1);
		
        
    }

    /// <summary>
    /// Cancel path: identical to SelectItem apart from sending -1 to ClosePlayerWheel.
    /// </summary>
    public virtual void CancelItem()
    {
          Transform sphereTransform = null;

		GameObject gui = GameObject.Find("EZ GUI");
		GameObject dungeon = GameObject.Find("Dungeon");
		 sphereTransform = gui.transform.Find("Sphere GUI Manager/Player GUI/Sphere");


		sphereTransform.RotateAround(sphereTransform.position, sphereTransform.up, sphereDelegate.timeHeld);


		dungeon.SendMessage("AbilityWheelRotate", false);
	
		dungeon.SendMessage("ClosePlayerWheel", -1 );
        
    }
}
