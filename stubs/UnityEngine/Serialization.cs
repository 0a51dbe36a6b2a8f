// Stand-in for Unity's serializer as far as a new script sees it: serialized fields that are arrays, lists, strings
// or [Serializable] classes are never null once the component exists.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		internal static void FillDefaults(object o, int depth)
		{
			for (var t = o.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null)
						continue;
					var ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && (ft.Attributes & TypeAttributes.Serializable) != 0
						&& !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						var v = Activator.CreateInstance(ft);
						FillDefaults(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}
	}
}
