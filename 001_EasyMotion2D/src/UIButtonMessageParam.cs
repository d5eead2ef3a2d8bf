/*
 * Sends m_Function through SendMessage to m_Receiver when the event chosen in trigger occurs on
 * this object. The payload is m_ObjectParametr if it is set, otherwise m_Parametr. Awake clears
 * m_ObjectParametr, so it is used only when code assigns it after Awake.
 */
using UnityEngine;
using System;

/// <summary>
/// Button messages can be used to communicate with another script by sending it a message when the object gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button UIButtonMessageParam")]
public class UIButtonMessageParam : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	[SerializeField]
	public object m_ObjectParametr;
	
	[SerializeField]
	public int m_Parametr;
	
	[SerializeField]
	public Transform m_Receiver;
	
	[SerializeField]
	public String m_Function;

	
	public Trigger trigger = Trigger.OnClick;

	bool mStarted = false;
	bool mHighlighted = false;

	void Awake() 
	{
		m_ObjectParametr=null;
	}
	
	
	void Start() { mStarted = true; }

	/// <summary>
	/// If the object was highlighted when disabled, re-enabling replays the hover with the current
	/// state, so OnMouseOut can fire for a pointer that left in the meantime.
	/// </summary>
	void OnEnable() { if (mStarted && mHighlighted) OnHover(UIBaseCamera.IsHighlighted(gameObject)); }

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
			{
				Send();
			}
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
			{
				Send();
			}
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}
	
	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
		{
			Send(); 
		}
	}

	void Send ()
	{
		if(m_Receiver!=null)
		{
			if(m_ObjectParametr!=null) m_Receiver.SendMessage(m_Function, m_ObjectParametr);
			else m_Receiver.SendMessage(m_Function, m_Parametr);
		}
	}
}
