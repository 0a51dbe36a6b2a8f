// Stand-in for FingerGestures' gestures and recognizers. A recognizer (a component) sends its gesture
// to EventMessageTarget (its own GameObject when unset) as OnDrag(DragGesture) / OnTwist(TwistGesture).
// With no touch screen here, the host feeds the finger motion through FeedDrag / FeedTwist / EndTwist.
using UnityEngine;

public class Gesture
{
	public static implicit operator bool(Gesture gesture)
	{
		return (object)gesture != null;
	}
}

public class DragGesture : Gesture
{
	public Vector2 DeltaMove { get; internal set; }
}

public class TwistGesture : Gesture
{
	public float TotalRotation { get; internal set; }
}

public class GestureRecognizer : MonoBehaviour
{
	public GameObject EventMessageTarget;

	protected void Send(string message, Gesture gesture)
	{
		GameObject target = EventMessageTarget ? EventMessageTarget : gameObject;
		target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
	}
}

public class DragRecognizer : GestureRecognizer
{
	readonly DragGesture gesture = new DragGesture();

	// One step of a drag: the finger moved by deltaMove pixels since the last step.
	public void FeedDrag(Vector2 deltaMove)
	{
		gesture.DeltaMove = deltaMove;
		Send("OnDrag", gesture);
	}
}

public class TwistRecognizer : GestureRecognizer
{
	TwistGesture gesture;

	// One step of a two-finger twist by deltaDegrees. The first step of a twist first sends the
	// gesture at a total rotation of 0 (its start); later steps add to the total.
	public void FeedTwist(float deltaDegrees)
	{
		if (gesture == null)
		{
			gesture = new TwistGesture();
			Send("OnTwist", gesture);
		}
		gesture.TotalRotation += deltaDegrees;
		Send("OnTwist", gesture);
	}

	// The fingers lift: the next FeedTwist starts a new twist.
	public void EndTwist()
	{
		gesture = null;
	}
}
