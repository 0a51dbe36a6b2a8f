using System;
using UnityEngine;

/// <summary>
/// The fields and properties of one component that a GameDataSaver saves, by name. name is the
/// component's type name and componentIndex its slot in the saver's component list (0 is the
/// GameObject itself).
/// </summary>
[Serializable]
public class ComponentMemberList
{
	public string name;
	public int componentIndex;
	public string[] fields = new string[0];
	public string[] properties = new string[0];

	public bool IsEmpty()
	{
		return fields.Length == 0 && properties.Length == 0;
	}

	public void AddField(string fieldName)
	{
		fields = AddName(fields, fieldName);
	}

	public void RemoveField(string fieldName)
	{
		fields = RemoveName(fields, fieldName);
	}

	public void AddProperty(string propName)
	{
		properties = AddName(properties, propName);
	}

	public void RemoveProperty(string propName)
	{
		properties = RemoveName(properties, propName);
	}

	/// <summary>
	/// Puts both lists in name order. A member's save key is its position, so saving and loading
	/// must see the same order.
	/// </summary>
	public void SortMembers()
	{
		Array.Sort(fields);
		Array.Sort(properties);
	}

	// A name already in the list is not added twice.
	protected static string[] AddName(string[] names, string memberName)
	{
		if (MiscUtil.FindStringInArray(memberName, names))
			return names;

		string[] grown = new string[names.Length + 1];
		names.CopyTo(grown, 0);
		grown[names.Length] = memberName;
		return grown;
	}

	protected static string[] RemoveName(string[] names, string memberName)
	{
		return Array.FindAll(names, n => n != memberName);
	}
}
