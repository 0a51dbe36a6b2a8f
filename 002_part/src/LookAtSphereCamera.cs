/*
 * Each frame, turns this object to face the assigned render camera.
 */
using UnityEngine;

[System.Serializable]
public class LookAtSphereCamera : MonoBehaviour {
	public Camera renderCamera;
	
	void Start() {
	
	}
	
	void Update() {
		transform.LookAt(renderCamera.transform);
	}
}
