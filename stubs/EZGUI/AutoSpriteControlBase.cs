// Stand-in for EZ GUI's AutoSpriteControlBase: what every control shares. It keeps the enabled flag, the text
// (through a SpriteText), the input and value-changed delegates and the method to invoke, takes pointer input
// through OnInput and passes it on to its container. Tap() and Feed() are the host's way to work a control.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public abstract class AutoSpriteControlBase : AutoSpriteBase, IControl, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;

	protected bool m_controlIsEnabled = true;
	protected internal bool deleted;            // set when its list destroys it
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	private POINTER_INFO m_pointer;             // the host's pointer between Feed calls

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	// The control's label: a SpriteText on its own object, else the first one among its children.
	public SpriteText spriteText
	{
		get
		{
			SpriteText own = (SpriteText)GetComponent(typeof(SpriteText));
			if (own != null) return own;
			Component[] texts = GetComponentsInChildren(typeof(SpriteText), true);
			return texts.Length > 0 ? (SpriteText)texts[0] : null;
		}
	}

	public virtual string Text
	{
		get
		{
			SpriteText st = spriteText;
			return st != null ? st.Text : "";
		}
		set
		{
			SpriteText st = spriteText;
			if (st == null) st = (SpriteText)gameObject.AddComponent(typeof(SpriteText));
			st.Text = value;
		}
	}

	// The nearest container (a list row) above it; a list or panel in between ends the search.
	public IUIContainer Container
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				ComponentContainer c = (ComponentContainer)t.GetComponent(typeof(ComponentContainer));
				if (c != null) return c;
				if (t.GetComponent(typeof(UIScrollList)) != null || t.GetComponent(typeof(UIPanelBase)) != null) return null;
			}
			return null;
		}
	}

	public override void Hide(bool tf)
	{
		base.Hide(tf);
		SpriteText st = spriteText;
		if (st != null) st.Hide(tf);
	}

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }

	// For method groups whose handler takes the control's own type or nothing.
	public void AddValueChangedDelegate(Delegate del) { changeDelegate += Adapt(del); }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }

	public void SetValueChangedDelegate(Delegate del) { changeDelegate = Adapt(del); }

	private static EZValueChangedDelegate Adapt(Delegate del)
	{
		bool takesControl = del.Method.GetParameters().Length > 0;
		return obj =>
		{
			try { del.DynamicInvoke(takesControl ? new object[] { obj } : new object[0]); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		};
	}

	// Input from outside (UIManager, gamepad, host). A tap is reported as "[button] <name>".
	public void OnInput(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Engine.Report("button", gameObject.name + (m_controlIsEnabled ? "" : " (disabled)"));
		OnInput(ref ptr);
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted) return;
		if (m_controlIsEnabled && inputDelegate != null) inputDelegate(ref ptr);
		DoNeccessaryInput(ref ptr);
	}

	// What a control does with input even when disabled: hand it on to its container.
	protected void DoNeccessaryInput(ref POINTER_INFO ptr)
	{
		IUIContainer container = Container;
		if (container != null)
		{
			ptr.callerIsControl = true;
			container.OnInput(ptr);
		}
	}

	// Invokes the method to invoke and the value-changed delegates.
	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		if (changeDelegate != null) changeDelegate(this);
	}

	// Host: a press and release on the spot. False (and nothing happens) when the control cannot be
	// reached: inactive, hidden, or input blocked by the UIManager.
	public bool Tap()
	{
		if (!Feed(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero)) return false;
		return Feed(POINTER_INFO.INPUT_EVENT.TAP, Vector3.zero);
	}

	// Host: one touch event at a screen position (PRESS, then DRAG/NO_CHANGE, then TAP, RELEASE or RELEASE_OFF).
	public bool Feed(POINTER_INFO.INPUT_EVENT evt, Vector3 pos)
	{
		if (!gameObject.activeInHierarchy || IsHidden() || UIManager.InputBlocked) return false;
		if (evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			m_pointer.Reset(0);
			m_pointer.origPos = pos;
			m_pointer.devicePos = pos;
		}
		m_pointer.type = POINTER_INFO.POINTER_TYPE.TOUCHPAD;
		m_pointer.evt = evt;
		m_pointer.inputDelta = pos - m_pointer.devicePos;
		m_pointer.devicePos = pos;
		m_pointer.active = evt == POINTER_INFO.INPUT_EVENT.PRESS || evt == POINTER_INFO.INPUT_EVENT.DRAG || evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		m_pointer.isTap = m_pointer.origPos == pos;
		m_pointer.targetObj = this;
		OnInput(m_pointer);
		return true;
	}
}
