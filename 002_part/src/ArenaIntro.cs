/*
 * Plays the arena's opening sequence: a separate intro camera is placed and spun while the player
 * figures and their tiles rise from below to their resting height, with particle emitters running
 * meanwhile. SetupIntro must run before BeginIntro, because it records the target height and drops
 * everything 30 units. BeginIntro pauses the DungeonMaster while the rise plays, then releases it,
 * settles the figures and saves the arena to slot 0.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ArenaIntro : MonoBehaviour
{
	public Transform[] playerList;
	public Transform[] tileList;
	public Camera introCam;
	/// <summary>
	/// Every ParticleEmitter under the intro camera's parent; they are switched on and off
	/// together.
	/// </summary>
	private Component[] gEmitters;
	private Camera gMainCam;
	private float gTargetY;
	private DungeonMaster gDM;

	public ArenaIntro ()
	{
		playerList = new Transform[4];
		tileList = new Transform[4];
	}

	public virtual void  Awake ()
	{
		var dungeon = GameObject.Find ("Dungeon");
		var camera = dungeon.transform.Find ("Camera");
		gDM = dungeon.GetComponent (typeof(DungeonMaster)) as DungeonMaster;
		gMainCam = camera.GetComponent (typeof(Camera)) as Camera;
		gEmitters = introCam.transform.parent.gameObject.GetComponentsInChildren (typeof(ParticleEmitter));
	}

	public virtual System.Collections.IEnumerator SetupIntro ()
	{
		yield return new WaitForFixedUpdate (); // make sure all GO's are registered
		// Read from playerList[0] before the drop, so every figure and tile ends level with that
		// player.
		gTargetY = playerList [0].position.y;
		
		introCam.transform.position = new Vector3(65, 38, -65);
		introCam.transform.eulerAngles = new Vector3(45, 135, 0);
		introCam.enabled = true;
		introCam.depth = -0.5f;
		
		// tileList is indexed by the player count, so it needs at least as many entries as
		// playerList.
		for (var i = 0; i < playerList.Length; i++) {
			var tempPos0 = playerList[i].position;
			tempPos0.y = playerList[i].position.y-30;
			playerList[i].position = tempPos0;
			var tempPos = tileList[i].position;
			tempPos.y = tileList[i].position.y-30;
			tileList[i].position = tempPos;
		}

		// iTween's RotateBy amount is in full turns, so the rig spins twice around Y over 9
		// seconds.
		iTween.RotateBy (introCam.transform.parent.gameObject, iTween.Hash("amount", new Vector3(0f, 2f, 0f), "time", 9f, "easetype", iTween.EaseType.linear));		

		yield return new WaitForSeconds(1.4f);
		for (var em = 0; em < gEmitters.Length; em++)
			((ParticleEmitter)gEmitters[em]).emit = true;
	}

	public virtual System.Collections.IEnumerator BeginIntro ()
	{
		// Held paused for the 5-second rise and shake, then released after the matching wait.
		gDM.PauseDM(true);
		for (var i = 0; i < playerList.Length; i++){
			iTween.MoveTo(tileList[i].gameObject, iTween.Hash("position", new Vector3(tileList[i].position.x, gTargetY, tileList[i].position.z), "time", 5f, "easetype", iTween.EaseType.linear));
			iTween.MoveTo(playerList[i].gameObject, iTween.Hash("position", new Vector3(playerList[i].position.x, gTargetY, playerList[i].position.z), "time", 5f, "easetype", iTween.EaseType.linear));
		}
		iTween.ShakePosition(introCam.transform.parent.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 5f));
		yield return new WaitForSeconds(5);
		gDM.PauseDM(false);

		introCam.enabled = false;
		
		for (var i = 0; i < playerList.Length; i++) {
			playerList[i].animation.Play("Idle02");
			playerList[i].animation.PlayQueued("Idle01");
			// Snapping to gTargetY sets the exact final height regardless of where the tween
			// stopped.
			playerList[i].position = new Vector3(playerList[i].position.x, gTargetY, playerList[i].position.z);
			tileList[i].position = new Vector3(tileList[i].position.x, gTargetY, tileList[i].position.z);
		}
		for (var em1 = 0; em1 < gEmitters.Length; em1++)
			((ParticleEmitter)gEmitters[em1]).emit = false;
		// Saved only after the intro finishes, with a fresh timestamp.
		PlayerPrefs.SetString("arenaSaveDate", DateTime.Now.ToString());
		SaveGameMaster.instance.Save ("Arena", 0, "Save");
	}
}
