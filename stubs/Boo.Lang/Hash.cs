// Stand-in for Boo.Lang.Hash: Boo's hash literal type, a Hashtable (used here for iTween arguments).
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
		public Hash()
		{
		}
	}
}
