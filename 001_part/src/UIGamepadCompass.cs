/*
 * Provides directional gamepad navigation between UI controls. GetNext picks the next control for
 * a direction in this order: the neighbouring item when this object has a scroll list, then the
 * explicit nextUp/nextDown/nextLeft/nextRight links, then the compass found above it in the
 * hierarchy. When the manager's mirrorCompasses flag is on, the reached control records the sender
 * as its reverse link. Start must run before GetNext, because it sets the scroll list, the
 * list-item flag and the parent compass.
 */
using UnityEngine;

public class UIGamepadCompass : MonoBehaviour
{
	public GameObject nextUp, nextLeft, nextRight, nextDown;
	public bool startHovered = false;
	public bool backButton = false;
	public bool persistant = false;
	
	public bool ignoreTextWidth = false;
	
	public string hotkey;
	
	private float hoverDelay;

	/// <summary>
	/// Set in Start. GetNext defers to it when this compass has nothing in the requested direction.
	/// </summary>
	private UIGamepadCompass _parentCompass;
	private UIScrollList _scrollList;
	private bool isListItem;

	public UIScrollList scrollList
	{
		get { return _scrollList; }
		set { _scrollList = value; }
	}

	public UIGamepadCompass parentCompass
	{
		get { return _parentCompass; }
		set { _parentCompass = value; }
	}

	public float HoverDelay
	{
		get { return hoverDelay; }
		set { hoverDelay = value; }
	}

	/// <summary>
	/// Example: if A navigates DOWN to B, B sets nextUp to A, so UP returns to A. List items skip
	/// this because their neighbours come from the list index.
	/// </summary>
	public virtual void MirrorSender(GameObject sendingObject, UIGamepadManager.GAMEPAD_DIRECTION sendingDirection)
	{
		if (isListItem == false)
		{
			if (UIGamepadManager.instance.mirrorCompasses)
			{
				switch (sendingDirection)
				{
				case UIGamepadManager.GAMEPAD_DIRECTION.DOWN:
					nextUp = sendingObject;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.UP:
					nextDown = sendingObject;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.LEFT:
					nextRight = sendingObject;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.RIGHT:
					nextLeft = sendingObject;
					break;
				}
			}
		}
	}

	/// <summary>
	/// dir is an index offset of +1 or -1. The current position is the Index of the container that
	/// holds the item the manager last hovered for this list. For example, Index 3 with dir -1 asks
	/// for item 2. A container result is replaced by its child UIListItem. Null lets GetNext fall
	/// back to the explicit links.
	/// </summary>
	private GameObject GetNextListItem(int dir)
	{
		if (scrollList != null)
		{
			UIGamepadManager.UIGamepadInfo ctrlInfo = UIGamepadManager.instance.GetUIGamepadInfo(this.gameObject);
			Transform parent = ctrlInfo.lastHoveredListItem.transform.parent;
			int itemID = parent.GetComponent<UIListItemContainer>().Index;
			IUIListObject item = scrollList.GetItem(itemID + dir);
			if (item != null)
			{
				if (item is UIListItemContainer)
				{
					item = item.transform.GetComponentInChildren<UIListItem>();
				}
				if (item != null)
				{
					return item.gameObject;
				}
			}
		}
		return null;
	}

	public GameObject GetNext(UIGamepadManager.GAMEPAD_DIRECTION dir)
	{
		GameObject nextGameObject = null;

		if (scrollList != null)
		{
			// Only directions along the list's axis step through items. Other directions fall
			// through to the explicit links.
			if (scrollList.orientation == UIScrollList.ORIENTATION.HORIZONTAL)
			{
				if (dir == UIGamepadManager.GAMEPAD_DIRECTION.RIGHT)
				{
					// In horizontal lists, RIGHT goes to the next index and LEFT goes to the
					// previous.
					nextGameObject = GetNextListItem(1);
				}
				else if (dir == UIGamepadManager.GAMEPAD_DIRECTION.LEFT)
				{
					nextGameObject = GetNextListItem(-1);
				}
			}
			if (scrollList.orientation == UIScrollList.ORIENTATION.VERTICAL)
			{
				if (dir == UIGamepadManager.GAMEPAD_DIRECTION.UP)
				{
					nextGameObject = GetNextListItem(-1);
				}
				else if (dir == UIGamepadManager.GAMEPAD_DIRECTION.DOWN)
				{
					nextGameObject = GetNextListItem(1);
				}
			}
		}
		
		// When we receive a fresh object from the ListItems, 
		// we should not pass our gameObject up, because we're done
		bool usedMirror = false;
		// A target found in the list must not get this object mirrored into its links.
		if (nextGameObject != null)
		{
			usedMirror = true;
		}

		if (nextGameObject == null)
		{
			switch (dir)
			{
				case UIGamepadManager.GAMEPAD_DIRECTION.UP:
					nextGameObject = nextUp;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.DOWN:
					nextGameObject = nextDown;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.LEFT:
					nextGameObject = nextLeft;
					break;
				case UIGamepadManager.GAMEPAD_DIRECTION.RIGHT:
					nextGameObject = nextRight;
					break;
			}
		}

		if (nextGameObject == null)
		{
			if (parentCompass != null)
			{
				return parentCompass.GetNext(dir);
			}
			else
			{
				return null;
			}
		}
		else
		{
			// An inactive target is passed over by asking its own compass for the same direction.
			// This can skip a chain of hidden controls.
			if (nextGameObject.activeSelf == false)
			{
				return nextGameObject.GetComponent<UIGamepadCompass>().GetNext(dir);
			}
			else
			{
				if (usedMirror == false)
				{
					// Only explicit links are mirrored, so that the reverse direction leads back
					// here.
					nextGameObject.GetComponent<UIGamepadCompass>().MirrorSender(this.gameObject, dir);
				}
				return nextGameObject;
			}
		}
	}

	private void Start()
	{
		// This stays null on objects without a UIScrollList, which turns off list stepping in
		// GetNext.
		scrollList = this.gameObject.GetComponent<UIScrollList>();
		isListItem = (this.gameObject.GetComponent<UIListItem>() == null) ? false : true;

		// Checks the parent, grandparent and great-grandparent, and stops at the first compass
		// found.
		Transform parent = this.gameObject.transform.parent;
		if (parent != null)
		{
			parentCompass = parent.gameObject.GetComponent<UIGamepadCompass>();
			if (parentCompass == null)
			{
				parent = parent.parent;
				if (parent != null)
				{
					parentCompass = parent.gameObject.GetComponent<UIGamepadCompass>();
					if (parentCompass == null)
					{
						parent = parent.parent;
						if (parent != null)
						{
							parentCompass = parent.gameObject.GetComponent<UIGamepadCompass>();
						}
					}
				}
			}
		}
		
		// An empty hotkey registers nothing.
		if (hotkey.Length > 0)
		{
			UIGamepadManager.instance.RegisterHotkey(hotkey,this.gameObject.GetComponent<AutoSpriteControlBase>());
		}
	}
	
	private void OnEnable()
	{
		if (UIGamepadManager.Exists() && startHovered && this.gameObject.activeSelf == true)
		{
			AutoSpriteControlBase ctrlBase = transform.GetComponent<AutoSpriteControlBase>();
			// Text with zero total width sends the extra true argument to HoverFocusTo.
			if (ctrlBase && ctrlBase.spriteText && ctrlBase.spriteText.TotalWidth == 0)
			{
				UIGamepadManager.instance.HoverFocusTo(this.gameObject, hoverDelay, true);
			}
			else
			{
				UIGamepadManager.instance.HoverFocusTo(this.gameObject, hoverDelay);
			}
		}
	}

	private void OnDisable()
	{
		// activeSelf still being true here means the disable came from the component or an
		// inactive ancestor.
		if (UIGamepadManager.Exists() && this.gameObject.activeSelf == true)
		{
			UIGamepadManager.instance.ClearHover(this);
		}
	}
}
