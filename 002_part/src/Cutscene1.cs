/*
 * Switches a cutscene between two cameras, starting on Camera1 with Camera2's animations frozen.
 * It also plays an "Attack" animation on a dungeon object that Start finds by path.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Cutscene1 : MonoBehaviour {
	public Camera Camera1;
	public Camera Camera2;
	public string[] Conversations;
	public GameObject RayStandz;
	
	public Cutscene1(){
	}

	public virtual void Start() {	
		Debug.Log("Starting");
		Camera1.enabled = true;
		Camera2.enabled = false;
		// Speed 0 holds each of Camera2's animation states still, and nothing in this class
		// restores it.
		foreach (AnimationState state in Camera2.animation) {
			state.speed = 0;
		}
		// This replaces any value assigned to RayStandz in the inspector.
		RayStandz = GameObject.Find("Dungeon/Dynamic/Obj_1");
	}

	public virtual void CutToCamera1() {
		
		Debug.Log("Hello 1?"+gameObject.name);
		Camera1.enabled = true;
		Camera2.enabled = false;
	}

	public virtual void CutToCamera2() {
		
		Debug.Log("Hello 2? "+gameObject.name);
		Camera1.enabled = false;
		Camera2.enabled = true;
	}
	
	public virtual void NextConversation(){
	}
	
	public virtual void PlayRayAttackAnim()
	{
		// Depends on Start having found the object at that path.
		RayStandz.animation.Play("Attack");
	}
	
	public virtual void Update() {
	}
	
	public virtual void Main() {
	}
}
