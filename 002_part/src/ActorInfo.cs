/*
 * Holds an actor's display name and portrait; both methods are empty overridable hooks.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ActorInfo : MonoBehaviour
{
	public string characterName;
	public PackedSprite portrait;
	
	public virtual void  PlayGotHitSound ()
	{
	}
	
	public virtual void  Main ()
	{
	}
}
