/*
 * Checks the dragon timer once a second; when it reads zero, removes itself and goes back a
 * screen.
 */
using UnityEngine;

public class DragonTimerChecker : MonoBehaviour
{
	float tempTimer = 1;

	void Start()
	{
	}

	void Update()
	{
		tempTimer -= Time.deltaTime;
		if (tempTimer < 0)
		{
			tempTimer = 1;
			if (World.Instance.TimerService.timer_skin(ETimer.dragon_timer) == 0)
			{
				Destroy(gameObject);
				World.GoBackScreen();
			}
		}
	}
}
