/*
 * Reacts to NGUI events by sending the button's EButton value to a target object or its whole
 * hierarchy, raising m_Click, and optionally calling a method on World.Instance. InitButton binds
 * the button and looks up that World method name, and each event handler checks the chosen trigger
 * before calling Send.
 */
using UnityEngine;

/// <summary>
/// Very simple script that will send the specified message when OnPress or OnClick event is fired.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Dlg Button Message")]
public class UIDlgButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public Trigger trigger = Trigger.OnClick;

	public bool includeChildren = false;

	public EButton m_Btn;
	public string CallWhenClick;

	bool mStarted = false;
	bool mHighlighted = false;

	public System.EventHandler m_Click;

	public UIDlgButtonMessage ()
	{
		CallWhenClick = string.Empty;
	}

	/// <summary>
	/// When methods has no entry for bt, CallWhenClick stays empty, so Send skips the World call.
	/// </summary>
	internal void InitButton (EButton bt, System.Collections.Generic.Dictionary<EButton, string> methods)
	{
		m_Btn = bt;
		if (methods.ContainsKey (bt))
			CallWhenClick = World.ValidateMethodName (methods [bt]);
	}

	void Start () { mStarted = true; }

	/// <summary>
	/// Re-checks hover on re-enable, so a mouse-out that happened while disabled still fires
	/// OnHover(false).
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UIBaseCamera.IsHighlighted(gameObject)); }

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut)) Send();
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease)) Send();
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send ()
	{
		if (m_Click != null)
			m_Click (this, null);

		// m_Click has already run, so an empty functionName skips only the message and the World
		// call.
		if (string.IsNullOrEmpty (functionName))
			return;

		// Falls back to this object and keeps it in target for later sends.
		if (target == null)
			target = gameObject;

		if (includeChildren)
		{
			var transforms = target.GetComponentsInChildren<Transform>();
			foreach (var t in transforms)
				t.gameObject.SendMessage(functionName, m_Btn, SendMessageOptions.DontRequireReceiver);
		}
		else
			target.SendMessage(functionName, m_Btn, SendMessageOptions.DontRequireReceiver);

		if (!string.IsNullOrEmpty (CallWhenClick) && World.Instance != null) {
			World.Instance.SendMessage (CallWhenClick, SendMessageOptions.DontRequireReceiver);
		}
	}
}
