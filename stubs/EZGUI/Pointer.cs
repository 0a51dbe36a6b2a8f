// Stand-in for EZ GUI's input records and interfaces: POINTER_INFO (one pointer event handed to a control),
// the input and value-changed delegates, and the interfaces that controls, containers and list items share.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }
	public enum POINTER_TYPE { MOUSE, TOUCHPAD, RAY }

	public int id;
	public POINTER_TYPE type;
	public INPUT_EVENT evt;
	public bool active;             // the pointer is down
	public bool isTap;              // it has not moved far enough to be a drag
	public bool callerIsControl;    // set when a control passes the event on to its container
	public Vector3 devicePos;       // where the pointer is now
	public Vector3 origPos;         // where it went down
	public Vector3 inputDelta;      // movement since the last event; z is the scroll wheel
	public IUIObject targetObj;     // the control the event is for
	public RaycastHit hitInfo;

	public void Reset(int id)
	{
		this = new POINTER_INFO();
		this.id = id;
	}
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	bool controlIsEnabled { get; set; }
	void OnInput(POINTER_INFO ptr);
}

public interface IUIContainer : IUIObject
{
}

public interface IUIListObject : IUIObject
{
	string Text { get; set; }
	int Index { get; set; }
	UIScrollList List { get; set; }
}

public interface IControl
{
	string Text { get; set; }
	bool controlIsEnabled { get; set; }
}
