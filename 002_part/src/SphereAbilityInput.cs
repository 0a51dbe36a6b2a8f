/*
 * Wires the ability wheel's drag button and its grid of sphere buttons to one rotate handler, then
 * finishes a wheel choice by turning the sphere and messaging the Dungeon object. Start looks up
 * the Ability GUI object and takes the SphereAbilityInputDelegate from its SphereDelegate child.
 * It registers that delegate's SphereRotateDelegate on each UIButton it finds: the drag button,
 * plus six buttons in each of the Aegon, Payter, Roy and Failston groups. SelectItem and
 * CancelItem run the same steps and differ only in the value sent with CloseAbilityWheel: 1 for
 * select, -1 for cancel. Both read the delegate's timeHeld, so Start must run before either.
 */
using UnityEngine;

[System.Serializable]
public class SphereAbilityInput : MonoBehaviour
{
    /// <summary>
    /// The drag button under Ability GUI. It gets the same rotate handler as the sphere buttons.
    /// </summary>
    private UIButton sphereDragButton;
    /// <summary>
    /// button1 to button6 are reused for every group in Start. Afterwards each holds the button
    /// from the last group whose path was found, normally Failston.
    /// </summary>
    private UIButton button1;
    private UIButton button2;
    private UIButton button3;
    private UIButton button4;
    private UIButton button5;
    private UIButton button6;
    /// <summary>
    /// Assigned by SelectItem and CancelItem on each call, not by Start, which only keeps a local
    /// lookup.
    /// </summary>
    private GameObject gDungeon;
    /// <summary>
    /// Assigned in Start and read by SelectItem and CancelItem for timeHeld. Either one throws a
    /// NullReferenceException if it runs before Start.
    /// </summary>
    private SphereAbilityInputDelegate sphereDelegate;
	
	public virtual void Start()
	{
		GameObject dungeon = GameObject.Find("Dungeon");
		GameObject gui			= GameObject.Find("Ability GUI");
		GameObject ez			= GameObject.Find("EZ GUI");
	    // Ability GUI and its SphereDelegate child must exist, or gui or sphereTransform is null
	    // and the calls here throw. A missing button, by contrast, is only skipped.
	    Transform dragTransform = gui.transform.Find("DragButton");
		Transform sphereTransform = gui.transform.Find("SphereDelegate");
		sphereDelegate = sphereTransform.GetComponent(typeof(SphereAbilityInputDelegate)) as SphereAbilityInputDelegate;
		
		// Each button is bound in two guarded steps. A missing transform skips the lookup, and a
		// transform without a UIButton gives null through the as cast. Unity's bool test on an
		// object is false for null or destroyed objects, so only found buttons receive the
		// handler.
		if (dragTransform)
			sphereDragButton = dragTransform.GetComponent(typeof(UIButton)) as UIButton;
		if (sphereDragButton)
			sphereDragButton.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
	
		// Aegon 
		var b1Transform = gui.transform.Find("Sphere/Aegon/Container1/Button1");
		// Paths follow Sphere/group/ContainerN/ButtonN with N from 1 to 6. All 24 buttons and the
		// drag button register the same SphereRotateDelegate.
		if (b1Transform)
			button1 = b1Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button1)
			button1.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
		        var b2Transform = gui.transform.Find("Sphere/Aegon/Container2/Button2");
		if (b2Transform)
			button2 = b2Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button2)
			button2.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var b3Transform = gui.transform.Find("Sphere/Aegon/Container3/Button3");
		if (b3Transform)
			button3 = b3Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button3)
			button3.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var b4Transform = gui.transform.Find("Sphere/Aegon/Container4/Button4");
		if (b4Transform)
			button4 = b4Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button4)
			button4.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var b5Transform = gui.transform.Find("Sphere/Aegon/Container5/Button5");
		if (b5Transform)
			button5 = b5Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button5)
			button5.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var b6Transform = gui.transform.Find("Sphere/Aegon/Container6/Button6");
		if (b6Transform)
			button6 = b6Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button6)
			button6.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

		// Payter
		var pb1Transform = gui.transform.Find("Sphere/Payter/Container1/Button1");
		// The Payter buttons replace the Aegon references in the fields. The Aegon buttons were
		// already registered above, so only the field references change.
		if (pb1Transform)
			button1 = pb1Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button1)
			button1.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
		        var pb2Transform = gui.transform.Find("Sphere/Payter/Container2/Button2");
		if (pb2Transform)
			button2 = pb2Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button2)
			button2.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var pb3Transform = gui.transform.Find("Sphere/Payter/Container3/Button3");
		if (pb3Transform)
			button3 = pb3Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button3)
			button3.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var pb4Transform = gui.transform.Find("Sphere/Payter/Container4/Button4");
		if (pb4Transform)
			button4 = pb4Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button4)
			button4.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
		        var pb5Transform = gui.transform.Find("Sphere/Payter/Container5/Button5");
		if (pb5Transform)
			button5 = pb5Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button5)
			button5.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var pb6Transform = gui.transform.Find("Sphere/Payter/Container6/Button6");
		if (pb6Transform)
			button6 = pb6Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button6)
			button6.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

		// Roy
		var rb1Transform = gui.transform.Find("Sphere/Roy/Container1/Button1");
		if (rb1Transform)
			button1 = rb1Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button1)
			button1.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
		        var rb2Transform = gui.transform.Find("Sphere/Roy/Container2/Button2");
		if (rb2Transform)
			button2 = rb2Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button2)
			button2.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var rb3Transform = gui.transform.Find("Sphere/Roy/Container3/Button3");
		if (rb3Transform)
			button3 = rb3Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button3)
			button3.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var rb4Transform = gui.transform.Find("Sphere/Roy/Container4/Button4");
		if (rb4Transform)
			button4 = rb4Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button4)
			button4.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var rb5Transform = gui.transform.Find("Sphere/Roy/Container5/Button5");
		if (rb5Transform)
			button5 = rb5Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button5)
			button5.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var rb6Transform = gui.transform.Find("Sphere/Roy/Container6/Button6");
		if (rb6Transform)
			button6 = rb6Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button6)
			button6.AddInputDelegate(sphereDelegate.SphereRotateDelegate);

		// Failston
		var fb1Transform = gui.transform.Find("Sphere/Failston/Container1/Button1");
		if (fb1Transform)
			button1 = fb1Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button1)
			button1.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
		        var fb2Transform = gui.transform.Find("Sphere/Failston/Container2/Button2");
		if (fb2Transform)
			button2 = fb2Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button2)
			button2.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var fb3Transform = gui.transform.Find("Sphere/Failston/Container3/Button3");
		if (fb3Transform)
			button3 = fb3Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button3)
			button3.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var fb4Transform = gui.transform.Find("Sphere/Failston/Container4/Button4");
		if (fb4Transform)
			button4 = fb4Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button4)
			button4.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var fb5Transform = gui.transform.Find("Sphere/Failston/Container5/Button5");
		if (fb5Transform)
			button5 = fb5Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button5)
			button5.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
				var fb6Transform = gui.transform.Find("Sphere/Failston/Container6/Button6");
		if (fb6Transform)
			button6 = fb6Transform.GetComponent(typeof(UIButton)) as UIButton;
		if (button6)
			button6.AddInputDelegate(sphereDelegate.SphereRotateDelegate);
	}	
    /// <summary>
    /// Empty per-frame hook. Input arrives through the delegates registered in Start.
    /// </summary>
    public virtual void Update()
    {

    }

    /// <summary>
    /// Completes a choice: turns the sphere, then tells Dungeon to stop wheel rotation and to close
    /// the wheel with 1.
    /// </summary>
    public virtual void SelectItem()
    {
        Transform sphereTransform = null;

		// The sphere is found under EZ GUI, not through the Ability GUI object used in Start. EZ
		// GUI, Dungeon and this path must all exist, or the calls below throw.
		GameObject gui = GameObject.Find("EZ GUI");
		gDungeon = GameObject.Find("Dungeon");
		 sphereTransform = gui.transform.Find("Sphere GUI Manager/Ability GUI/Sphere");


		// RotateAround takes degrees, so timeHeld is used as an angle about the sphere's own up
		// axis through its centre. For example, a timeHeld of 30 turns it 30 degrees and leaves
		// its position unchanged.
		sphereTransform.RotateAround(sphereTransform.position, sphereTransform.up, sphereDelegate.timeHeld);


		// SendMessage calls the named method on every MonoBehaviour on Dungeon. By default Unity
		// logs an error if none has it.
		gDungeon.SendMessage("AbilityWheelRotate", false);
	
		// 1 marks a selection; CancelItem sends -1 here instead.
		gDungeon.SendMessage("CloseAbilityWheel", 1);
		
        
    }

    /// <summary>
    /// Same steps as SelectItem, apart from the -1 sent with CloseAbilityWheel.
    /// </summary>
    public virtual void CancelItem()
    {
          Transform sphereTransform = null;

		GameObject gui = GameObject.Find("EZ GUI");
		gDungeon = GameObject.Find("Dungeon");
		 sphereTransform = gui.transform.Find("Sphere GUI Manager/Ability GUI/Sphere");


		// The same timeHeld turn is applied on cancel as on select, so the sphere ends in the same
		// orientation either way.
		sphereTransform.RotateAround(sphereTransform.position, sphereTransform.up, sphereDelegate.timeHeld);


		gDungeon.SendMessage("AbilityWheelRotate", false);
	
		gDungeon.SendMessage("CloseAbilityWheel", -1 );
    }
}
