/*
 * Tweens an integer and reports each value to a target by message, plus one finish message when
 * the end value is reached.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Int Value")]
public class TweenValueInt : UITweener
{
	public int from;
	public int to;
	public int _value;
	public Transform target;
	public string functionName;
	public string functionNameFinish;
	private bool callFinish;
	
	public TweenValueInt()
	{
		this.to = 1;
		this.functionName = "SetValue";
		this.functionNameFinish = "OnValueFinish";
	}
	
	public int Value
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
		// Flooring means that counting up from 0 to 10 stays at 9 until the factor reaches 1,
		// since a factor of 0.99 gives 9.9.
		this._value = Mathf.FloorToInt(this.from * (1f - factor) + this.to * factor);
		if (this.target != null)
		{
			this.target.SendMessage(this.functionName, this._value, SendMessageOptions.DontRequireReceiver);
		}
		// callFinish limits the finish message to once per run; Begin clears it so the next run
		// can report again.
		if (!this.callFinish && this._value == this.to)
		{
			if (this.target != null)
			{
				this.target.SendMessage(this.functionNameFinish, this._value, SendMessageOptions.DontRequireReceiver);
			}
			this.callFinish = true;
		}
	}
	
	public static TweenValueInt Begin(GameObject go, float duration, int fromValue, int targetValue)
	{
		TweenValueInt tweenValueInt = UITweener.Begin<TweenValueInt>(go, duration);
		tweenValueInt.from = fromValue;
		tweenValueInt.to = targetValue;
		tweenValueInt.callFinish = false;
		return tweenValueInt;
	}
}
