// Stand-in for EZ GUI's other controls: UIStateToggleBtn (steps through named states, showing each state's
// label), UISlider (a value 0..1; a change invokes its method and delegates) and UIProgressBar (a value 0..1).
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] stateNames = { "Off", "On" };
	public string[] stateLabels = new string[0];   // shown as the text of the state with that index
	protected int curStateIndex;

	public int StateNum
	{
		get { return curStateIndex; }
	}

	public void SetToggleState(int s)
	{
		curStateIndex = s % stateNames.Length;
		if (curStateIndex < stateLabels.Length && !string.IsNullOrEmpty(stateLabels[curStateIndex]))
			Text = stateLabels[curStateIndex];
	}

	public void SetToggleState(string stateName)
	{
		int s = System.Array.IndexOf(stateNames, stateName);
		if (s >= 0) SetToggleState(s);
	}

	public void SetStateLabel(int s, string label)
	{
		if (s >= stateLabels.Length) System.Array.Resize(ref stateLabels, s + 1);
		stateLabels[s] = label;
		if (s == curStateIndex) SetToggleState(s);
	}

	// On whenToInvoke it moves to the next state (after the last, the first), then invokes.
	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted) return;
		if (!m_controlIsEnabled) { DoNeccessaryInput(ref ptr); return; }
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (m_controlIsEnabled && ptr.evt == whenToInvoke)
		{
			SetToggleState(curStateIndex + 1);
			InvokeMethod();
		}
		DoNeccessaryInput(ref ptr);
	}
}

public class UISlider : AutoSpriteControlBase
{
	private float m_value;

	public float Value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value) return;
			m_value = v;
			InvokeMethod();
		}
	}

	public UIScrollKnob GetKnob()
	{
		Component[] knobs = GetComponentsInChildren(typeof(UIScrollKnob), true);
		return knobs.Length > 0 ? (UIScrollKnob)knobs[0] : null;
	}

	// Host: the player drags the knob to a value (press, drag there, release). False when it cannot be reached.
	public bool Slide(float value)
	{
		if (!Feed(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero)) return false;
		if (m_controlIsEnabled) Value = value;
		Feed(POINTER_INFO.INPUT_EVENT.DRAG, Vector3.zero);
		return Feed(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	private float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
