// Stands in for part of the NGUI interface library: IgnoreTimeScale, the base of components that move in real time
// whatever the game's time scale (tweens, spring and drag movement).
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Ignore TimeScale Behaviour")]
public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart = 0f;
	float mTimeDelta = 0f;
	bool mTimeStarted = false;

	/// <summary>
	/// A component that was just enabled counts its real time from now.
	/// </summary>
	protected virtual void OnEnable()
	{
		mTimeStarted = true;
		mTimeDelta = 0f;
		mTimeStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Real seconds since the previous call (zero on the first call).
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		float time = Time.realtimeSinceStartup;
		if (mTimeStarted)
		{
			mTimeDelta = Mathf.Max(0f, time - mTimeStart);
		}
		else
		{
			mTimeStarted = true;
			mTimeDelta = 0f;
		}
		mTimeStart = time;
		return mTimeDelta;
	}
}
