/*
 * Controls a tooltip balloon. UpdateTooltip sets the text, moves the corner to one of three points
 * by alignment, sets up the buy button, fades in and starts a 2 second wait. Update counts the
 * wait down, and once it drops below zero it fires a one-time callback that fades the tooltip out.
 * Start hides the label and fades everything out at once.
 */
using UnityEngine;

public class DragonToolTipHandler : MonoBehaviour
{
	[SerializeField] Transform m_Point0;
	[SerializeField] Transform m_Point1;
	[SerializeField] Transform m_Point2;
	[SerializeField] UISlicedSprite m_Corner;
	[SerializeField] UILabel m_Label;
	[SerializeField] UIButtonMessageParam m_Button;
	[SerializeField] Transform[] m_FadeControls;
	bool IsEnable;
	System.EventHandler OnTimeWaitDone;
	/// <summary>
	/// 0 means idle, a positive value is counting down, and a negative value fires OnTimeWaitDone
	/// on the next Update.
	/// </summary>
	float WaitTime = 0;

	void Start()
	{
		TransformTools.SetActiveRecursively(m_Label.gameObject, false);
		FadeOut();
	}

	/// <summary>
	/// Same as FadeOut, but the fade takes 0.5 seconds.
	/// </summary>
	void Closetoolip()
	{
		if (this == null || gameObject == null) return;
		TransformTools.SetActiveRecursively(m_Button.gameObject, false);
		m_Label.text = string.Empty;
		for (int i = 0; i < m_FadeControls.Length; i++)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget wd = m_FadeControls[i].GetComponent<UIWidget>();
				Color tempcolor = wd.color;
				tempcolor.a = 0f;
				wd.enabled = false;
				TweenColor.Begin(m_FadeControls[i].gameObject, 0.5f, tempcolor);
			}
		}
	}

	void FadeOut()
	{
		if (this == null || gameObject == null) return;
		TransformTools.SetActiveRecursively(m_Button.gameObject, false);
		m_Label.text = string.Empty;
		for (int i = 0; i < m_FadeControls.Length; i++)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget wd = m_FadeControls[i].GetComponent<UIWidget>();
				Color tempcolor = wd.color;
				tempcolor.a = 0f;
				wd.enabled = false;
				TweenColor.Begin(m_FadeControls[i].gameObject, 1f, tempcolor);
			}
		}
	}

	void FadeIn()
	{
		TransformTools.SetActiveRecursively(m_Label.gameObject, true);
		for (int i = 0; i < m_FadeControls.Length; i++)
		{
			if (m_FadeControls[i] != null)
			{
				UIWidget wd = m_FadeControls[i].GetComponent<UIWidget>();
				Color tempcolor = Color.white;
				wd.enabled = true;
				TweenColor.Begin(m_FadeControls[i].gameObject, 1f, tempcolor);
			}
		}
	}

	void ButtonBlock(int block)
	{
		UIButtonColored bttn = m_Button.GetComponent<UIButtonColored>();
		// Only block 0 enables the button. With m_DisableBtn set, the id is passed, so id 0 stays
		// enabled and id 5 is locked.
		bttn.IsEnable = block == 0;
		bttn.IsLockDisable = !bttn.IsEnable;
	}


	void UpdateTooltip(BallonCornerInfo dt)
	{			
		m_Label.text = dt.m_text;
		switch (dt.m_Align)
		{
			case BallonCorner.ECornerAlign.left:
				m_Corner.transform.localPosition = m_Point0.transform.localPosition;
				break;
			case BallonCorner.ECornerAlign.centr:
				m_Corner.transform.localPosition = m_Point1.transform.localPosition;
				break;
			case BallonCorner.ECornerAlign.right:
				m_Corner.transform.localPosition = m_Point2.transform.localPosition;
				break;
		}
		// The button sends the tooltip's id as its parameter.
		m_Button.m_Parametr = dt.id;
		TransformTools.SetActiveRecursively(m_Button.gameObject, dt.m_ShowBuyBtn);
		if (dt.m_DisableBtn)
		{
			ButtonBlock(dt.id);
		}
		else
		{
			ButtonBlock(0);
		}
		
		// Calling UpdateTooltip again restarts the 2 second wait before the fade out.
		ContinueShow(2);		
		FadeIn();
	}

	void Update()
	{
		if (WaitTime < 0)
		{
			WaitTime = 0;
			if (OnTimeWaitDone != null)
			{
				OnTimeWaitDone(null, null);
				// Cleared so that the callback fires only once for each ContinueShow.
				OnTimeWaitDone = null;
			}
		}
		else if (WaitTime > 0)
		{
			WaitTime -= Time.deltaTime;			
		}
	}

	void ContinueShow(int tm)
	{
		OnTimeWaitDone = OnWaitDone;
		WaitTime = tm;		
	}

	void OnWaitDone(object o, System.EventArgs wd)
	{
		FadeOut();
		IsEnable = false;
	}
}
