// Stands in for part of the NGUI interface library: TweenPosition, a tween of the object's local position.
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Position")]
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	public Vector3 position
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans.localPosition;
		}
		set
		{
			if (mTrans == null) mTrans = transform;
			mTrans.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		position = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Moves the object from where it is to pos over duration; at once for a duration of zero.
	/// </summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
