// Stand-in for UnityScript.Lang.UnityBuiltins, UnityRuntimeServices and Extensions: the UnityScript
// built-in functions and runtime helpers the compiled scripts call.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// UnityScript parseInt on a number: truncation toward zero.
		public static int parseInt(float value)
		{
			return (int)value;
		}
	}

	public class UnityRuntimeServices
	{
		static readonly IEnumerator empty = new ArrayList().GetEnumerator();

		// Returned by coroutine methods that never yield: MoveNext() is false at once.
		public static IEnumerator EmptyEnumerator
		{
			get { return empty; }
		}
	}

	public static class Extensions
	{
		// UnityScript's 'array.length' on a .NET array.
		public static int get_length(System.Array array)
		{
			return array.Length;
		}
	}
}
