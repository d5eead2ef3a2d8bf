// Stands in for part of the NGUI interface library: ActiveAnimation, which plays an animation clip and, when the clip
// has run its length, sends callWhenFinished to eventReceiver.
using AnimationOrTween;
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Active Animation")]
public class ActiveAnimation : IgnoreTimeScale
{
	/// <summary>
	/// Receives callWhenFinished, with this component, when the clip ends.
	/// </summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	Animation mAnim;
	float mLength = 0f;
	float mElapsed = 0f;
	Direction mLastDirection = Direction.Reverse;

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		if (mAnim == null)
		{
			enabled = false;
			return;
		}

		mElapsed += delta;
		if (!mAnim.isPlaying || mElapsed >= mLength)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Plays the animation's clip in the given direction.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection);
	}

	/// <summary>
	/// Plays the named clip (the animation's own clip when no name is given) in the given direction; Toggle plays it
	/// the other way from the last time. It runs for the clip's length.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		if (anim == null) return null;

		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();

		if (playDirection == Direction.Toggle)
		{
			playDirection = (aa.mLastDirection == Direction.Forward) ? Direction.Reverse : Direction.Forward;
		}
		aa.mLastDirection = playDirection;
		aa.mAnim = anim;

		if (string.IsNullOrEmpty(clipName)) anim.Play();
		else anim.Play(clipName);

		AnimationClip clip = anim.clip;
		aa.mLength = (clip != null && (string.IsNullOrEmpty(clipName) || clip.name == clipName)) ? clip.length : 0f;
		aa.mElapsed = 0f;
		aa.enabled = true;
		return aa;
	}
}
