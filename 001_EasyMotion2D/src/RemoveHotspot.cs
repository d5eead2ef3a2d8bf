/*
 * Once per second, checks the dragon timer and destroys this object when fewer than five seconds
 * remain.
 */
using System;
using UnityEngine;

public class RemoveHotspot : MonoBehaviour
{
	private float _remainingTime;

	private float killTime;

	public RemoveHotspot()
	{
		killTime = 1f;
	}

	private void Start()
	{
		_remainingTime = killTime;
	}

	private void Update()
	{
		_remainingTime -= Time.deltaTime;
		if (_remainingTime < 0f)
		{
			// Resetting to killTime limits the check to roughly once per second.
			_remainingTime = killTime;
			if (World.Instance.TimerService.GetRemainingTime(ETimer.dragon_timer) < 5f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
