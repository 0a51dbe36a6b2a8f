/*
 * Each frame, after updates, copies a physical landscape device orientation onto the screen; any
 * other orientation leaves the screen unchanged.
 */
using UnityEngine;

public class DeviceOrientationScript : MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{	
		
	}

	public virtual void LateUpdate()
	{
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			Screen.orientation = ScreenOrientation.LandscapeRight;
	}
}
