using System;
using UnityEngine;

/// <summary>
/// The timing of one animation of a panel transition. UIGamepadManager.SetDelay waits for the
/// longest duration, in seconds, before the gamepad cursor hovers.
/// </summary>
[Serializable]
public class AnimParams
{
	public float duration;
}
