// Stand-in for Unity's script attributes (HideInInspector, ExecuteInEditMode, RequireComponent, AddComponentMenu, SerializeField)
// and the HideFlags / SendMessageOptions enums.
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored here; Unity keeps it for the editor's component menu.
		/// </summary>
		public AddComponentMenu(string menuName)
		{
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
