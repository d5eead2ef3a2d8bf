// Stands in for part of the NGUI interface library: TweenRotation, a tween of the object's local rotation between two
// sets of Euler angles.
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Rotation")]
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	public Quaternion rotation
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans.localRotation;
		}
		set
		{
			if (mTrans == null) mTrans = transform;
			mTrans.localRotation = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	/// <summary>
	/// Turns the object from its rotation to rot over duration; at once for a duration of zero.
	/// </summary>
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.from = comp.rotation.eulerAngles;
		comp.to = rot.eulerAngles;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
