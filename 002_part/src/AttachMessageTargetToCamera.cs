/*
 * Routes drag and twist gesture events from this object to the DungeonMaster's camera. On Start it
 * looks up the Dungeon object and points each gesture recognizer found here at gDM.gCamera. With
 * no Dungeon in the scene nothing is changed, and a missing recognizer is simply skipped.
 */
using System;
using UnityEngine;

[Serializable]
public partial class AttachMessageTargetToCamera : MonoBehaviour
{
	private DragRecognizer dragRecognizer;
	private TwistRecognizer twistRecognizer;
	private DungeonMaster gDM;
	
	public virtual void  Start ()
	{
		var dungeon = GameObject.Find ("Dungeon");
		
		if (dungeon) {
			gDM = dungeon.GetComponent (typeof(DungeonMaster)) as DungeonMaster;
			dragRecognizer = gameObject.GetComponent (typeof(DragRecognizer)) as DragRecognizer;
			twistRecognizer = gameObject.GetComponent (typeof(TwistRecognizer)) as TwistRecognizer;
			
			if (dragRecognizer)
				dragRecognizer.EventMessageTarget = gDM.gCamera;
			if (twistRecognizer)
				twistRecognizer.EventMessageTarget = gDM.gCamera;
		}
	}
	
	public virtual void  Main ()
	{
	}
}
