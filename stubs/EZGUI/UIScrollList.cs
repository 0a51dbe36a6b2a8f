// Stand-in for EZ GUI's scroll list: UIScrollList keeps its items (UIListItem, or UIListItemContainer rows made of
// several parts) in order, making them from prefabs with CreateItem. ScrollPosition runs 0..1 over the list
// (ScrollToItem(i) sets i/(Count-1)); there is no layout and nothing is drawn. ComponentContainer and
// UIListItemContainer group a row's parts. TapItem(i) is the host's way to pick an item.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public enum ORIENTATION { HORIZONTAL, VERTICAL }

	public ORIENTATION orientation;
	public float dragThreshold;         // how far a pointer may move and still tap an item

	private const float ItemLength = 100f;      // screen units a dragged item takes, for want of layout
	private List<IUIListObject> items = new List<IUIListObject>();
	private float m_scrollPos;
	private bool m_controlIsEnabled = true;
	private IUIListObject m_selected;

	public int Count
	{
		get { return items.Count; }
	}

	public float ScrollPosition
	{
		get { return m_scrollPos; }
		set { m_scrollPos = Mathf.Clamp01(value); }
	}

	public bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			foreach (IUIListObject item in items) item.controlIsEnabled = value;
		}
	}

	public IUIListObject CreateItem(GameObject prefab)
	{
		return CreateItem(prefab, null);
	}

	// Clones the prefab under the list, adds it at the end and, when given, sets its text.
	public IUIListObject CreateItem(GameObject prefab, string text)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.SetActive(true);
		IUIListObject item = (IUIListObject)(go.GetComponent(typeof(UIListItemContainer)) as UIListItemContainer)
			?? (go.GetComponent(typeof(UIListItem)) as UIListItem);
		if (item == null)
		{
			Debug.LogError("UIScrollList " + gameObject.name + ": " + prefab.name + " holds no list item");
			Destroy(go);
			return null;
		}
		items.Add(item);
		item.List = this;
		item.Index = items.Count - 1;
		if (text != null) item.Text = text;
		if (!m_controlIsEnabled) item.controlIsEnabled = false;
		return item;
	}

	public IUIListObject GetItem(int index)
	{
		return (index >= 0 && index < items.Count) ? items[index] : null;
	}

	// Empties the list; with destroy, the items' objects are destroyed as well.
	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items)
		{
			item.List = null;
			if (!destroy) continue;
			foreach (AutoSpriteControlBase c in item.gameObject.GetComponentsInChildren(typeof(AutoSpriteControlBase), true))
				c.deleted = true;
			Destroy(item.gameObject);
		}
		items.Clear();
		m_scrollPos = 0;
		m_selected = null;
	}

	public void ScrollListTo(float pos)
	{
		ScrollPosition = pos;
	}

	// Scrolls at once (no easing here); an index outside the list is ignored.
	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= items.Count) return;
		ScrollPosition = items.Count > 1 ? (float)index / (items.Count - 1) : 0f;
	}

	public void ScrollToItem(IUIListObject item, float scrollTime, EZAnimation.EASING_TYPE easing)
	{
		ScrollToItem(items.IndexOf(item), scrollTime);
	}

	// A drag over the list moves it along its orientation.
	public void ListDragged(POINTER_INFO ptr)
	{
		if (items.Count < 2) return;
		float moved = orientation == ORIENTATION.HORIZONTAL ? -ptr.inputDelta.x : ptr.inputDelta.y;
		ScrollPosition += moved / (ItemLength * (items.Count - 1));
	}

	// The list stops where the drag left it.
	public void PointerReleased()
	{
	}

	// One unit of the wheel is one item.
	public void ScrollWheel(float amount)
	{
		if (items.Count < 2) return;
		ScrollPosition -= amount / (items.Count - 1);
	}

	public void DidClick(IUIObject item)
	{
		m_selected = item as IUIListObject;
	}

	public void OnInput(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) ListDragged(ptr);
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) PointerReleased();
	}

	// Host: the player taps item i; in a row, the tap goes to the row's last UIListItem (where the game hangs
	// its handlers). False when there is no such item or it cannot be reached.
	public bool TapItem(int index)
	{
		IUIListObject item = GetItem(index);
		if (item == null) return false;
		Component[] buttons = item.gameObject.GetComponentsInChildren(typeof(UIListItem), true);
		return buttons.Length > 0 && ((UIListItem)buttons[buttons.Length - 1]).Tap();
	}
}

// A group of controls handled as one; a control inside passes its input on to it.
public class ComponentContainer : MonoBehaviour, IUIContainer
{
	protected bool m_controlIsEnabled = true;
	private List<GameObject> m_removed = new List<GameObject>();

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			foreach (AutoSpriteControlBase c in Parts(typeof(AutoSpriteControlBase))) c.controlIsEnabled = value;
		}
	}

	// The object is no longer one of its parts.
	public void RemoveChild(GameObject go)
	{
		m_removed.Add(go);
	}

	// The row takes no action of its own on input; its parts do.
	public virtual void OnInput(POINTER_INFO ptr)
	{
	}

	protected List<Component> Parts(System.Type type)
	{
		List<Component> parts = new List<Component>();
		foreach (Component c in GetComponentsInChildren(type, true))
			if (!m_removed.Contains(c.gameObject)) parts.Add(c);
		return parts;
	}
}

// A row of a UIScrollList made of several parts (a UIListItem, labels, icons).
public class UIListItemContainer : ComponentContainer, IUIListObject
{
	private UIScrollList list;
	private int m_index = -1;

	public UIScrollList List
	{
		get { return list; }
		set
		{
			list = value;
			foreach (UIListItem li in Parts(typeof(UIListItem))) li.List = value;
		}
	}

	public int Index
	{
		get { return m_index; }
		set
		{
			m_index = value;
			foreach (UIListItem li in Parts(typeof(UIListItem))) li.Index = value;
		}
	}

	// The row's text: a SpriteText on the row itself, else the text of its first UIListItem.
	public string Text
	{
		get
		{
			SpriteText own = (SpriteText)GetComponent(typeof(SpriteText));
			if (own != null) return own.Text;
			List<Component> buttons = Parts(typeof(UIListItem));
			return buttons.Count > 0 ? ((UIListItem)buttons[0]).Text : "";
		}
		set
		{
			SpriteText own = (SpriteText)GetComponent(typeof(SpriteText));
			List<Component> buttons = Parts(typeof(UIListItem));
			if (own == null && buttons.Count > 0) ((UIListItem)buttons[0]).Text = value;
			else
			{
				if (own == null) own = (SpriteText)gameObject.AddComponent(typeof(SpriteText));
				own.Text = value;
			}
		}
	}
}
