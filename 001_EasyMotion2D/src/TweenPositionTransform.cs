/*
 * Moves this object between the positions of two Transforms as the tween factor runs from 0 to 1.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/PositionTransform")]
public class TweenPositionTransform : UITweener
{
	public Transform from;
	public Transform to;
	private Transform mTrans;
	
	public TweenPositionTransform()
	{
	}
	
	public Transform cachedTransform
	{
		get
		{
			// Caches the transform on first use so later updates skip the lookup.
			if (this.mTrans == null)
			{
				this.mTrans = base.transform;
			}
			return this.mTrans;
		}
	}
	
	public Vector3 position
	{
		get
		{
			return this.cachedTransform.localPosition;
		}
		set
		{
			this.cachedTransform.localPosition = value;
		}
	}
	
	protected override void OnUpdate(float factor)
	{
		// Blends the world positions of from and to and writes the result as a local position; at
		// factor 0.5 it sits halfway between them.
		this.cachedTransform.localPosition = this.from.position * (1f - factor) + this.to.position * factor;
	}
	
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(go, duration);
		tweenPosition.from = tweenPosition.position;
		tweenPosition.to = pos;
		return tweenPosition;
	}
}
