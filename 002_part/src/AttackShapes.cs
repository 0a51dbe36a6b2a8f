/*
 * Lists attack shapes, valued by position from Single 0 to Charge 5.
 */
using UnityEngine;

	public enum AttackShapes
	{
		Single,
		Cleave,
		AoE,
		Blast,
		Self,
		Charge,
	}
