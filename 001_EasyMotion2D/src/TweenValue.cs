/*
 * Tweens a float from from to to and, when a target is set, sends each new value to it by message.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Float Value")]
public class TweenValue : UITweener
{
	public float from;
	public float to;
	private float _value;
	public Transform target;
	public string customFunction;
	
	public TweenValue()
	{
		this.to = 1f;
		this.customFunction = string.Empty;
	}
	
	public float Value
	{
		get
		{
			return this._value;
		}
		set
		{
			this._value = value;
		}
	}
	
	protected override void OnUpdate(float factor)
	{
		this._value = this.from * (1f - factor) + this.to * factor;
		if (this.target != null)
		{
			// An empty customFunction falls back to a method named SetValue.
			this.target.SendMessage((!string.IsNullOrEmpty(this.customFunction)) ? this.customFunction : "SetValue", this._value);
		}
	}
	
	public static TweenValue Begin(GameObject go, float duration, float targetValue)
	{
		TweenValue tweenValue = UITweener.Begin<TweenValue>(go, duration);
		tweenValue.customFunction = string.Empty;
		// Starts from the value this tween last produced, so repeated Begin calls continue from
		// where the previous run stopped.
		tweenValue.from = tweenValue._value;
		tweenValue.to = targetValue;
		return tweenValue;
	}
}
