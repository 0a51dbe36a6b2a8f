/*
 * Places a progress bar, used as a health bar, on its own render camera above the parent object.
 * Start sizes and hides the bar and records its starting height. DrawHealthBar projects the
 * parent's position at that height through the main camera and back into the bar's camera.
 */
using UnityEngine;

[System.Serializable]
public class LookAtCameraScript : MonoBehaviour {
	private Vector3 orthoPos;
	private float initY;
	
	void Start() {
		UIProgressBar progressBar = GetComponent<UIProgressBar>();
		progressBar.SetSize(75, 15);
		progressBar.Hide(true);
		
		initY = transform.position.y;
	}
	
	void Update() {
	
	}
	
	public void DrawHealthBar() {
		Vector3 screenPos = new Vector3();
		
		if(Camera.main) {
				screenPos = (Camera.main.WorldToScreenPoint(new Vector3(transform.parent.position.x, initY, transform.parent.position.z)));

				UIProgressBar progressBar = GetComponent<UIProgressBar>();
				if(progressBar.renderCamera && !progressBar.IsHidden()) {
					orthoPos = progressBar.renderCamera.ScreenToWorldPoint(screenPos);
					
					transform.position = orthoPos;
					
					// Force the text to linger about 10 units from the grid.
					Vector3 pos = transform.position;
					pos.z = 490;
					transform.position = pos;
					transform.eulerAngles = new Vector3(0, 0, 0);
				}
		}
	}
}
