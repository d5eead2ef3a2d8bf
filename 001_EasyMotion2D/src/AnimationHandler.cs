using System;
using UnityEngine;

/// <summary>
/// Plays the named clips of the sprite animation (SpriteAnimation) on this object or below it, with the wrap mode the
/// caller asks for, and tells the caller when a clip has ended.
/// </summary>
public class AnimationHandler : MonoBehaviour
{
	private SpriteAnimation m_Animation;
	private string m_CurrentClipName = string.Empty;
	private EventHandler m_OnComplete;

	/// <summary>
	/// The name of the clip last asked for.
	/// </summary>
	public string CurrentClipName
	{
		get { return m_CurrentClipName; }
	}

	/// <summary>
	/// Whether a clip is playing now.
	/// </summary>
	public bool isPlaing
	{
		get
		{
			SpriteAnimation anim = GetAnimation();
			return anim != null && anim.isPlaying;
		}
	}

	public void Play(string name, WrapMode mode)
	{
		Play(name, mode, null);
	}

	/// <summary>
	/// Plays the clip of that name (a clip already playing goes on); onComplete is called once, when it has ended, or
	/// at once on the next frame when there is no such clip to play.
	/// </summary>
	public void Play(string name, WrapMode mode, EventHandler onComplete)
	{
		m_CurrentClipName = name;
		m_OnComplete = onComplete;
		SpriteAnimation anim = GetAnimation();
		if (anim == null)
		{
			return;
		}
		SpriteAnimationState state = anim[name];
		if (state == null)
		{
			return;
		}
		state._clip.wrapMode = mode;
		anim.Play(name);
		state.wrapMode = mode;
	}

	private SpriteAnimation GetAnimation()
	{
		if (m_Animation == null)
		{
			m_Animation = GetComponentInChildren<SpriteAnimation>();
		}
		return m_Animation;
	}

	private void LateUpdate()
	{
		if (m_OnComplete != null && !isPlaing)
		{
			EventHandler handler = m_OnComplete;
			m_OnComplete = null;
			handler(this, EventArgs.Empty);
		}
	}
}
