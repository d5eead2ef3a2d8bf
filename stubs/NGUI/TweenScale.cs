// Stands in for part of the NGUI interface library: TweenScale, a tween of the object's local scale.
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Scale")]
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	Transform mTrans;

	public Vector3 scale
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans.localScale;
		}
		set
		{
			if (mTrans == null) mTrans = transform;
			mTrans.localScale = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		scale = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Scales the object from its scale to s over duration; at once for a duration of zero.
	/// </summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 s)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = s;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
