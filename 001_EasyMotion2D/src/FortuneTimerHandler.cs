/*
 * Updates the wheel-of-fortune cooldown display every frame from the character's world time and
 * last wheel play time. Once 24 hours have passed, it makes the collider solid and shows the ready
 * text. Before that, it keeps the collider a trigger and replaces "&time" in the localized text
 * with the time left.
 */
using System;
using UnityEngine;

class FortuneTimerHandler : MonoBehaviour
{
	public UILabel label;
	public BoxCollider _collider;

	private string activeTextTimer = string.Empty;
	private string notActiveTextTimer = string.Empty;

	void Awake()
	{
		activeTextTimer = Locale.GetText("wheel_of_fortune_timer");
		notActiveTextTimer = Locale.GetText("wheel_of_fortune_timer_0");
	}
	void Update()
	{
		DateTime player = Utility.GetDateTimeFromUnixTime((uint)(World.GetCharacter().World_time));
		DateTime playerWheelLastPlayTime = Utility.GetDateTimeFromUnixTime((uint)World.GetCharacter().wheel_last_play_time);
		TimeSpan interval = player - playerWheelLastPlayTime;

		if(label != null)
		{
			if (interval.TotalHours >= 24)
			{
				_collider.isTrigger = false;
				label.text = notActiveTextTimer;
			}
			else
			{
				_collider.isTrigger = true;
				// If the last play was 1h30m05s ago, the label shows 22:29:55. Hours come from
				// TotalHours, so they never wrap into days.
				TimeSpan leftTime = new TimeSpan(24, 0, 0) - interval;
				label.text = activeTextTimer.Replace("&time", ((int)leftTime.TotalHours).ToString().PadLeft(2, '0')+ ":" + leftTime.Minutes.ToString().PadLeft(2, '0') + ":" + leftTime.Seconds.ToString().PadLeft(2, '0'));
			}
		}
	}
}
