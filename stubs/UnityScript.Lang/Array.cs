// Stand-in for UnityScript.Lang.Array: UnityScript's untyped growable list (JS-style Push/Shift/Remove/
// Unshift/Concat, 'length', and ToBuiltin to get a typed .NET array back).
using System;
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public class Array : CollectionBase, IEnumerable
	{
		public Array()
		{
		}

		public Array(IEnumerable items)
		{
			foreach (object item in items)
				InnerList.Add(item);
		}

		public Array(params object[] items)
		{
			InnerList.AddRange(items);
		}

		public static implicit operator Array(System.Array items)
		{
			return new Array((IEnumerable)items);
		}

		public int length
		{
			get { return InnerList.Count; }
		}

		public object this[int index]
		{
			get { return InnerList[index]; }
		}

		public int Add(object item)
		{
			return InnerList.Add(item);
		}

		// Appends at the end; returns the new length.
		public int Push(object item)
		{
			InnerList.Add(item);
			return InnerList.Count;
		}

		// Removes every item equal to value.
		public void Remove(object value)
		{
			while (InnerList.Contains(value))
				InnerList.Remove(value);
		}

		// Removes and returns the first item.
		public object Shift()
		{
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		// Inserts the items at the front, keeping their order; returns the new length.
		public int Unshift(params object[] items)
		{
			InnerList.InsertRange(0, items);
			return InnerList.Count;
		}

		// A new Array holding this one's items, then the collection's, then each further argument
		// (a collection is spread, anything else added as one item).
		public Array Concat(ICollection items, params object[] moreItems)
		{
			Array result = new Array((IEnumerable)InnerList);
			result.InnerList.AddRange(items);
			foreach (object more in moreItems)
			{
				if (more is ICollection)
					result.InnerList.AddRange((ICollection)more);
				else
					result.InnerList.Add(more);
			}
			return result;
		}

		// A typed .NET array of the items, each converted to elementType.
		public System.Array ToBuiltin(Type elementType)
		{
			System.Array result = System.Array.CreateInstance(elementType, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++)
				result.SetValue(RuntimeServices.Coerce(InnerList[i], elementType), i);
			return result;
		}
	}
}
