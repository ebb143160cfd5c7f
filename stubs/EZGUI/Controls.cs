// Stand-in for the EZ GUI kit's controls (UIButton, UIStateToggleBtn, UIRadioBtn, UITextField), their pointer
// info and input delegates, written for this project from the game's calls. Nothing is drawn: each control
// keeps its state (control state, enabled flag, toggle state, radio value, text). The host presses a control
// with Press(), which does what a touch on it does.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
	string name { get; set; }
	Transform transform { get; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, TAP, RELEASE }

	public IUIObject targetObj;	// the control touched
	public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>What the kit's touchable controls share: enabled flag, input delegates, Press().</summary>
public abstract class UIControl : MonoBehaviour, IUIObject
{
	private bool _enabled = true;
	private EZInputDelegate _input;

	public MonoBehaviour scriptWithMethodToInvoke;	// the inspector's script and method that a touch invokes
	public string methodToInvoke;
	public float delay;

	public bool controlIsEnabled
	{
		get { return _enabled; }
		set { _enabled = value; EnabledChanged(value); }
	}

	protected virtual void EnabledChanged(bool enabled) { }

	public void AddInputDelegate(EZInputDelegate del) { _input += del; }

	/// <summary>
	/// Host-facing (not part of the kit): a touch on this control. A disabled or inactive control ignores it
	/// (false). Otherwise the control reacts as to a tap (toggles, selects, commits), then its input delegates
	/// get TAP and then RELEASE with this control as targetObj, and its script's method is invoked.
	/// </summary>
	public bool Press()
	{
		if (!_enabled || !gameObject.active)
			return false;
		Tapped();
		Send(POINTER_INFO.INPUT_EVENT.TAP);
		Send(POINTER_INFO.INPUT_EVENT.RELEASE);
		Committed();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		return true;
	}

	private void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		if (_input == null)
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.targetObj = this;
		ptr.evt = evt;
		_input(ref ptr);
	}

	protected virtual void Tapped() { }
	protected virtual void Committed() { }
}

public class UIButton : UIControl
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	private CONTROL_STATE _state = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState { get { return _state; } }

	public void SetControlState(CONTROL_STATE s) { _state = s; }

	public void SetState(int s) { _state = (CONTROL_STATE)s; }

	protected override void EnabledChanged(bool enabled) { _state = enabled ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED; }
}

public class UIStateToggleBtn : UIControl
{
	public int stateCount = 2;	// the inspector's number of toggle states; grows to cover any state set
	private int _state;

	public int StateNum { get { return _state; } }

	public void SetToggleState(int s)
	{
		_state = s;
		if (s >= stateCount)
			stateCount = s + 1;
	}

	public void SetState(int s) { SetToggleState(s); }

	/// <summary>Advances to the next state, wrapping to 0; returns the new state.</summary>
	public int ToggleState()
	{
		SetToggleState(stateCount > 0 ? (_state + 1) % stateCount : 0);
		return _state;
	}

	protected override void Tapped() { ToggleState(); }
}

public class UIRadioBtn : UIControl
{
	private int _state = 1;	// 0 = on, 1 = off, 2 = disabled (the game's own constants)

	/// <summary>True when selected; selecting clears the radio buttons that share this one's parent.</summary>
	public bool Value
	{
		get { return _state == 0; }
		set
		{
			if (value && transform.parent != null)
			{
				Transform parent = transform.parent;
				for (int i = 0; i < parent.childCount; i++)
				{
					foreach (UIRadioBtn other in parent.GetChild(i).GetComponents<UIRadioBtn>())
						if (other != this && other._state == 0)
							other._state = 1;
				}
			}
			_state = value ? 0 : 1;
		}
	}

	public void SetState(int s)
	{
		if (s == 0)
			Value = true;
		else
			_state = s;
	}

	protected override void Tapped() { Value = true; }
}

public interface IKeyFocusable { }

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public class UITextField : UIControl, IKeyFocusable
{
	private string _text = "";
	private EZKeyboardCommitDelegate _commit;

	public string Text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public void AddCommitDelegate(EZKeyboardCommitDelegate del) { _commit += del; }

	// A press stands for typing being finished: set Text first, then Press() commits it.
	protected override void Committed()
	{
		if (_commit != null)
			_commit(this);
	}
}
