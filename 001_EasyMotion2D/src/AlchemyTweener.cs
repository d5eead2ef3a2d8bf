/*
 * Interpolates a Vector3 between from and to, stepped by the caller through Update(deltaTime).
 * Because speed is 1/time, t goes from 0 to 1 over time seconds; e.g. time 0.5 gives speed 2, and
 * a 0.1 step raises t by 0.2. Begin runs once to to, BeginPinPong runs to to and back to from_bkp
 * before setting isFinished, and loop reverses forever. The callback runs only when SendMessage is
 * called.
 */
using UnityEngine;
using System;

public class AlchemyTweener {

	float speed;
	EventHandler callBackTween;
	
	public Vector3 from;
	public Vector3 from_bkp;
	
	internal Vector3 currentValue;
	public Vector3 to;
	public bool loop;
	
	float t;
	float mul = 1f;
	
	public bool isFinished;
	
	bool callBackOnRevert;
	
	public static AlchemyTweener BeginPinPong(Vector3 from, Vector3 to, float time, EventHandler callBackTween)
	{
		return new AlchemyTweener()
		{
			from_bkp = from,
			from = from,
			currentValue = from,
			to = to,
			callBackTween = callBackTween,
			speed = 1f/time,
			callBackOnRevert = true
		};
		
	}
	
	public static AlchemyTweener Begin(Vector3 from, Vector3 to, float time, EventHandler callBackTween)
	{
		return new AlchemyTweener()
		{
			from = from,
			currentValue = from,
			to = to,
			callBackTween = callBackTween,
			speed = 1f/time
		};
		
	}
	
	public void Update(float deltaTime)
	{
		t += speed * deltaTime;
		// t may overshoot 1 here; the end-of-leg branch then overwrites currentValue with the
		// exact end point.
		currentValue = (mul > 0f ? from : to) * (1f - t) + (mul > 0f ? to : from) * t;
		if(t >= 1)
		{
			if(loop)
			{
				currentValue = (mul > 0f ? to : from);
				// Flipping mul reverses the blend, so the next leg runs from to back to from.
				mul = -mul;
				t = 0f;
				return;
			}
			if(callBackOnRevert)
			{
				if(mul > 0)
				{
					from = from_bkp;
					currentValue = (mul > 0f ? to : from);
					mul = -mul;
					t = 0f;
				}
				else
				{
					currentValue = from;
					isFinished = true;
				}
				

			}
			else
			{
				currentValue = to;
				isFinished = true;
			}
		}
	}
	
	public void SendMessage()
	{
		if(callBackTween != null)
			callBackTween(this,null);
	}
	
}
