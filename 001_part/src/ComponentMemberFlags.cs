using System;
using UnityEngine;

/// <summary>
/// The editor's tick boxes for one component of a GameDataSaver: one flag per field and per
/// property, in the order GetFields and GetProperties return them.
/// </summary>
[Serializable]
public struct ComponentMemberFlags
{
	public bool[] fields;
	public bool[] properties;
}
