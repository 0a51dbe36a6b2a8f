// Stand-in for EZ GUI's UIButton and the buttons built on it: UIActionBtn, UIBtnChangePanel (changes the panel of
// its panel manager), UIScrollKnob (a slider's knob) and UIListItem (a button in a UIScrollList). A button keeps
// its state (normal, over, active, disabled) and, on its whenToInvoke event, plays its click sound, invokes
// methodToInvoke on scriptWithMethodToInvoke and calls its value-changed delegates.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public AudioSource soundOnOver;
	public AudioSource soundOnClick;
	public bool repeat;             // invoke on every input while held, not once on whenToInvoke
	protected CONTROL_STATE m_ctrlState;

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	public void SetControlState(CONTROL_STATE s) { m_ctrlState = s; }

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted) return;
		if (!m_controlIsEnabled) { DoNeccessaryInput(ref ptr); return; }
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (!m_controlIsEnabled) { DoNeccessaryInput(ref ptr); return; }

		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.MOVE:
			if (soundOnOver != null && m_ctrlState != CONTROL_STATE.OVER) soundOnOver.PlayOneShot(soundOnOver.clip);
			SetControlState(CONTROL_STATE.OVER);
			break;
		case POINTER_INFO.INPUT_EVENT.PRESS:
		case POINTER_INFO.INPUT_EVENT.DRAG:
			SetControlState(CONTROL_STATE.ACTIVE);
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			// A mouse still rests over the button; a lifted finger does not.
			SetControlState(ptr.type == POINTER_INFO.POINTER_TYPE.TOUCHPAD ? CONTROL_STATE.NORMAL : CONTROL_STATE.OVER);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			SetControlState(CONTROL_STATE.NORMAL);
			break;
		}
		DoNeccessaryInput(ref ptr);

		if ((repeat && m_ctrlState == CONTROL_STATE.ACTIVE) || (!repeat && ptr.evt == whenToInvoke))
		{
			if (ptr.evt == whenToInvoke && soundOnClick != null) soundOnClick.PlayOneShot(soundOnClick.clip);
			InvokeMethod();
		}
	}
}

public class UIActionBtn : UIButton
{
}

public class UIScrollKnob : UIButton
{
}

public class UIBtnChangePanel : UIButton
{
	public UIPanelManager panelManager;     // when not set: the nearest panel manager above the button
	public string panel = "";               // the panel to bring in; empty dismisses the current one

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!deleted && m_controlIsEnabled && ptr.evt == whenToInvoke)
		{
			UIPanelManager manager = panelManager;
			for (Transform t = transform.parent; manager == null && t != null; t = t.parent)
				manager = (UIPanelManager)t.GetComponent(typeof(UIPanelManager));
			if (manager != null)
			{
				if (string.IsNullOrEmpty(panel)) manager.Dismiss();
				else manager.BringIn(panel);
			}
		}
		base.OnInput(ref ptr);
	}
}

public class UIListItem : UIButton, IUIListObject
{
	protected UIScrollList list;
	private int m_index = -1;

	public UIScrollList List
	{
		get { return list; }
		set { list = value; }
	}

	public int Index
	{
		get { return m_index; }
		set { m_index = value; }
	}

	// A tap on an item also tells its list.
	public override void OnInput(ref POINTER_INFO ptr)
	{
		base.OnInput(ref ptr);
		if (!deleted && m_controlIsEnabled && list != null && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) list.DidClick(this);
	}
}
