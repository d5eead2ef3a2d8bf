/*
 * A float tween like TweenValue, whose Begin sets an explicit start value and keeps any existing
 * customFunction.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Value Params")]
public class TweenValueParams : TweenValue
{
	[SerializeField]
	public int m_ID;
	
	public static TweenValueParams Begin(GameObject go, float duration, float fromValue, float targetValue)
	{
		TweenValueParams tweenValueParams = UITweener.Begin<TweenValueParams>(go, duration);
		tweenValueParams.from = fromValue;
		tweenValueParams.to = targetValue;
		return tweenValueParams;
	}
}
