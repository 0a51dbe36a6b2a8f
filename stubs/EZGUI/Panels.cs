// Stand-in for EZ GUI's panels: UIPanelBase/UIPanel (a group of controls brought in or dismissed as one) and
// UIPanelManager (brings its panels in by name, one at a time). There are no transitions: a panel brought in is
// made active and a dismissed one inactive at once, and each change is reported as "[panel] <name> in|out".
using UnityEngine;

public abstract class UIPanelBase : MonoBehaviour
{
	public virtual void BringIn()
	{
		if (gameObject.activeSelf) return;
		gameObject.SetActive(true);
		Engine.Report("panel", gameObject.name + " in");
	}

	public virtual void Dismiss()
	{
		if (!gameObject.activeSelf) return;
		gameObject.SetActive(false);
		Engine.Report("panel", gameObject.name + " out");
	}
}

public class UIPanel : UIPanelBase
{
}

// Its panels are the UIPanels below it that have no nearer panel manager.
public class UIPanelManager : MonoBehaviour
{
	public UIPanelBase initialPanel;    // the panel showing when the scene starts, if any
	private UIPanelBase m_current;
	private bool m_changed;

	public UIPanelBase CurrentPanel
	{
		get { return m_changed ? m_current : initialPanel; }
	}

	// Dismisses the current panel and brings in the named one.
	public void BringIn(string panelName)
	{
		UIPanelBase next = FindPanel(panelName);
		if (next == null)
		{
			Debug.LogWarning("UIPanelManager " + gameObject.name + ": no panel named " + panelName);
			return;
		}
		UIPanelBase current = CurrentPanel;
		if (current != null && current != next) current.Dismiss();
		next.BringIn();
		m_current = next;
		m_changed = true;
	}

	public void BringInImmediate(string panelName) { BringIn(panelName); }

	// Dismisses the current panel, leaving none.
	public void Dismiss()
	{
		UIPanelBase current = CurrentPanel;
		if (current != null) current.Dismiss();
		m_current = null;
		m_changed = true;
	}

	public void DismissImmediate() { Dismiss(); }

	private UIPanelBase FindPanel(string panelName)
	{
		foreach (UIPanelBase p in GetComponentsInChildren(typeof(UIPanelBase), true))
		{
			if (p.gameObject.name != panelName) continue;
			for (Transform t = p.transform; t != null; t = t.parent)
			{
				UIPanelManager owner = (UIPanelManager)t.GetComponent(typeof(UIPanelManager));
				if (owner == null) continue;
				if (owner == this) return p;
				break;
			}
		}
		return null;
	}
}
