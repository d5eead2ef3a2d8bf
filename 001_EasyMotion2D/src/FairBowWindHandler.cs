/// <summary>
/// Holds a signed integer wind strength, where the sign is the direction, and animates a wind
/// indicator from it. Setting a power keeps the current sign. A successful random roll flips the
/// sign and tweens across to the new side, then WindPingPong resumes a small ping-pong wobble
/// between windValue*10-2 and windValue*10+2.
/// </summary>
public class FairBowWindHandler : UnityEngine.MonoBehaviour
	{
	internal int windValue;

	public UISprite spriteWindIndicator;

	public FairBowWindHandler() {}
	private void Awake ()
	{
		SetWindPower (0);
	}

	internal int SetWindPower(int _windPower)
	{
		if (windValue < 0) {
			windValue = - _windPower;
		} else {
			windValue = _windPower;
		}
		WindPingPong ();
		return windValue;
	}

	private void WindPingPong()
	{
		TweenValue tween = TweenValue.Begin (base.gameObject, 0.8f, windValue * 10f + 2f);
		tween.from = windValue * 10f - 2f;
		tween.target = base.transform;
		tween.style = UITweener.Style.PingPong;
		tween.method = UITweener.Method.EaseInOut;
	}

	private void SetValue(float val)
	{
		TransformTools.LocalRotateZ (spriteWindIndicator.transform, val);
	}

	internal bool RollWindChange(int percent)
	{
		// Range(0,100) yields 0..99, so percent 5 passes on 6 of 100 outcomes, and 99 or more
		// always flips.
		if (UnityEngine.Random.Range (0, 100) <= percent) {
			windValue *= - 1;
			SwitchWindDirection ();
			return true;
		}
		return false;
	}

	private void SwitchWindDirection()
	{
		TweenValue tween = TweenValue.Begin (base.gameObject, 1.2f, windValue * 10f - 2f);
		tween.from = - windValue * 10f - 2f;
		tween.target = base.transform;
		tween.style = UITweener.Style.Once;
		tween.method = UITweener.Method.EaseInOut;
		tween.eventReceiver = base.gameObject;
		tween.callWhenFinished = "WindPingPong";
	}
}
