using UnityEngine;

/// <summary>
/// The game's own mouse pointer ("Mouse Pointer", made by PlayerPrefsScript on desktop and web).
/// DungeonCamera hides it while the cursor is locked for rotating. The object stays active, so
/// GameObject.Find still reaches it to show it again.
/// </summary>
[System.Serializable]
public class MousePointer : MonoBehaviour
{
	public void ShowPointer()
	{
		foreach (Renderer pointerRenderer in GetComponentsInChildren(typeof(Renderer)))
		{
			pointerRenderer.enabled = true;
		}
	}

	public void HidePointer()
	{
		foreach (Renderer pointerRenderer in GetComponentsInChildren(typeof(Renderer)))
		{
			pointerRenderer.enabled = false;
		}
	}
}
