/*
 * Tweens this object's world position, scale and rotation between two reference Transforms.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Transform")]
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	private Transform mTrans;
	
	public TweenTransform()
	{
	}
	
	protected override void OnUpdate(float factor)
	{
		// Nothing changes until both ends are set.
		if (this.from != null && this.to != null)
		{
			if (this.mTrans == null)
			{
				this.mTrans = base.transform;
			}
			this.mTrans.position = this.from.position * (1f - factor) + this.to.position * factor;
			this.mTrans.localScale = this.from.localScale * (1f - factor) + this.to.localScale * factor;
			// Rotation uses spherical interpolation so the result stays a valid rotation, unlike a
			// component-wise blend.
			this.mTrans.rotation = Quaternion.Slerp(this.from.rotation, this.to.rotation, factor);
		}
	}
	
	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform tweenTransform = UITweener.Begin<TweenTransform>(go, duration);
		tweenTransform.from = from;
		tweenTransform.to = to;
		return tweenTransform;
	}
}
