// Stand-in for EZ GUI's UIManager: the object that hands pointer input to the controls. Here the host works the
// controls itself (AutoSpriteControlBase.Tap/Feed); while blockInput is set those are refused.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public bool blockInput;

	internal static bool InputBlocked
	{
		get
		{
			UIManager m = FindObjectOfType(typeof(UIManager)) as UIManager;
			return m != null && m.blockInput;
		}
	}
}
