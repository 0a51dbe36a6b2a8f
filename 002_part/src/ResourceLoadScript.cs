/*
 * Logs a message on Awake and another on Start; its other methods do nothing.
 */
using UnityEngine;

[System.Serializable]
public class ResourceLoadScript : MonoBehaviour {
	public virtual void Awake () {
		Debug.Log("CUBE AWAKE()");
	}
	
	public virtual void Start() {
		Debug.Log("CUBE START()");
	}

	public virtual void Update () {
	}
	
	public virtual void Main () {
	}
}
