using System;
using UnityEngine;

/// <summary>
/// One shell of the shell game (GUIShellHandler). It changes places with another shell along an arc, lifts to show
/// what lies under it, and a click on it during the pick window is the player's pick.
/// </summary>
public class Shell : MonoBehaviour
{
	public UISprite shellSprite;
	public UISprite shadowSprite;
	/// <summary>
	/// Whether the ball lies under this shell; GUIShellHandler sets it from the server's answer.
	/// </summary>
	public bool withBall;

	// How far the shell sprite goes up when lifted, how far aside a swap's arc goes, and the time of each lift stage.
	public float liftHeight = 60f;
	public float arcHeight = 25f;
	public float liftTime = 0.3f;

	private bool m_Replacing;
	private Vector3 m_From;
	private Vector3 m_To;
	private bool m_InFront;
	private float m_Duration;
	private float m_Time;
	private EventHandler m_OnReplaced;

	private bool m_Showing;
	private float m_ShowTime;
	private Vector3 m_SpriteBase;
	private EventHandler m_OnShown;

	/// <summary>
	/// Moves the shell to position in speed seconds. The shell that passes in front arcs down, the other arcs up
	/// behind it. onEnd is called with this shell when it arrives.
	/// </summary>
	public void StartReplace(Vector3 position, bool inFront, EventHandler onEnd, float speed)
	{
		m_From = transform.localPosition;
		m_To = position;
		m_InFront = inFront;
		m_Duration = Mathf.Max(speed, 0.01f);
		m_Time = 0f;
		m_OnReplaced = onEnd;
		m_Replacing = true;
	}

	/// <summary>
	/// Lifts the shell sprite (the shadow stays), holds it up, puts it down, then calls onEnd with this shell.
	/// </summary>
	public void ShowAnimation(EventHandler onEnd)
	{
		if(shellSprite != null && !m_Showing)
		{
			m_SpriteBase = shellSprite.transform.localPosition;
		}
		m_OnShown = onEnd;
		m_ShowTime = 0f;
		m_Showing = true;
	}

	private void Update()
	{
		if(m_Replacing)
		{
			m_Time += Time.deltaTime;
			float k = Mathf.Clamp01(m_Time / m_Duration);
			Vector3 p = Vector3.Lerp(m_From, m_To, k);
			float arc = Mathf.Sin(k * Mathf.PI) * arcHeight;
			p.y += m_InFront ? -arc : arc;
			transform.localPosition = p;
			if(k >= 1f)
			{
				transform.localPosition = m_To;
				m_Replacing = false;
				Raise(ref m_OnReplaced);
			}
		}
		if(m_Showing)
		{
			m_ShowTime += Time.deltaTime;
			float up = liftTime;
			float k;
			if(m_ShowTime < up) k = m_ShowTime / up;
			else if(m_ShowTime < 2f * up) k = 1f;
			else k = Mathf.Clamp01(1f - (m_ShowTime - 2f * up) / up);
			if(shellSprite != null)
			{
				shellSprite.transform.localPosition = m_SpriteBase + new Vector3(0f, liftHeight * k, 0f);
			}
			if(m_ShowTime >= 3f * up)
			{
				m_Showing = false;
				Raise(ref m_OnShown);
			}
		}
	}

	private void Raise(ref EventHandler handler)
	{
		EventHandler h = handler;
		handler = null;
		if(h != null)
		{
			h(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The pick: GUIShellHandler makes the shells' colliders solid only for the pick window. The shells are closed
	/// to further picks, the win or loss is shown, the pick goes to the server (EndShowBol), and once this shell has
	/// been lifted the handler shows the ball if it lay elsewhere (EndShowBol1).
	/// </summary>
	private void OnClick()
	{
		BoxCollider col = GetComponent<BoxCollider>();
		if(col == null || col.isTrigger || m_Replacing || m_Showing)
		{
			return;
		}
		gameObject.SendMessageUpwards("SetActiveCollidersShells", false);
		gameObject.SendMessageUpwards("ShowWinLooseAnimation", withBall);
		gameObject.SendMessageUpwards("EndShowBol", this);
		ShowAnimation(OnPickShown);
	}

	private void OnPickShown(object sender, EventArgs e)
	{
		gameObject.SendMessageUpwards("EndShowBol1", this);
	}
}
