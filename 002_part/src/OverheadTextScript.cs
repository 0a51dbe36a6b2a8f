using UnityEngine;

/// <summary>
/// One floating combat text that rises from height 12 for 2 seconds, then turns itself off and
/// waits in the pool.
/// </summary>
[System.Serializable]
public class OverheadTextScript : MonoBehaviour {
		private bool bActive = false;	// Whether the overhead text is drawing or available.
		private Camera gRenderCamera;			// Camera for drawing
		private OverheadTextManager gTextManager;	// So we can reset the parent when we're done rendering.
		
		private float gAnimTime = 2;		// 2 second life span
		private float gAnimSpeed = 1;		// 1 unit upward per second
		private float gOverheadPos = 12;	// The tile's center is 10, we want the text to appear at a height of 12.
		
	
		
		// The overhead text's coordinates are based off of the tile's position (IE - the parent is a tile)
		// The position is then changed to screen based space, and put into an orthographic space to be displayed
		// on UIERenderCamers.
		public void UpdateText () {
			if(bActive) {
				// The timer only advances while both cameras exist, so without them the text never
				// expires.
				if(Camera.main  && gRenderCamera) {
					// Grab position, change to screen space
					Vector3 screenPos = (Camera.main.WorldToScreenPoint(new Vector3(transform.parent.position.x, gOverheadPos, transform.parent.position.z)));

					// Put back to orthographic space, move back to near clip plane
					Vector3 orthoPos = gRenderCamera.ScreenToWorldPoint(screenPos);
					transform.position = orthoPos;
					
					Vector3 pos = transform.position;
					pos.z = 480; // Force the text to linger about 10 units from the grid.
					transform.position = pos;
					transform.eulerAngles = new Vector3(0, 0, 0);
					
					// At 1 unit per second over 2 seconds the text rises from height 12 to about
					// 14.
					gOverheadPos += gAnimSpeed * Time.deltaTime;
					gAnimTime -= Time.deltaTime;
					if(gAnimTime <= 0)
						ActivateText(false);
				}
		}
				
		
		}
		
		// Toggle overhead text on and off
		public void ActivateText(bool enable) {
			// Timer and height reset on both enable and disable, so a reused text always starts
			// fresh.
			bActive = enable;
			gAnimTime = 2;
			gOverheadPos = 12;
			gameObject.active = enable;
			
			// Reparenting takes the text out of the combat object's hierarchy, so it is not
			// destroyed along with it.
			if(!enable && gTextManager)
				transform.parent = gTextManager.transform;
		}
		
		public bool IsActive() {
			return bActive;
		}
		
		public void SetManager(OverheadTextManager thisManager, Camera thisCamera) {
			gTextManager = thisManager;
			gRenderCamera = thisCamera;
		}
}
