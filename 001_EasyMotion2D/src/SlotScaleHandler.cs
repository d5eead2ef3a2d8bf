/*
 * Plays a scale pulse on its object for each queued BuyRequest and calls the request's handler
 * with null arguments. When the grow tween to scale_coeff finishes, OnScaleDone starts the shrink
 * back to one and, in the same call, moves the state through done to invalid, runs the handler and
 * starts the next queued request. Tween is fetched in Start; without a TweenScale component each
 * handler runs at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotScaleHandler : MonoBehaviour {
	
	[SerializeField]
	private float scale_coeff = 1.2f;
	
	private TweenScale Tween;

	private Queue<BuyRequest> actionsqueue = new Queue<BuyRequest>();
	private BuyRequest ActiveAction;
		
	/// <summary>
	/// begin marks a running grow; only that state makes OnScaleDone start the shrink.
	/// </summary>
	private EStateScale stateScale = EStateScale.invalid;
	
	public enum EStateScale {
		invalid,
		begin,
		done
	}
	
	/// <summary>
	/// Requests are queued while the queue is non-empty or a pulse is running. Otherwise the request
	/// starts at once.
	/// </summary>
	internal void DoScale(BuyRequest action)
	{
		if (actionsqueue.Count != 0 || stateScale != EStateScale.invalid)
		{
			actionsqueue.Enqueue(action);
		}else
		{
			ActiveAction = action;
			StartAction();
		}
	}
	
	void StartAction()
	{
		if (Tween != null) {
			stateScale = EStateScale.begin;
			Tween.to = new Vector3(scale_coeff, scale_coeff, 1);;
			Tween.eventReceiver = this.gameObject;
			Tween.callWhenFinished = "OnScaleDone";
			TweenScale.Begin(this.gameObject, 0.2f, Tween.to);
			Tween.enabled = true;
		}else{

			if (ActiveAction != null && ActiveAction.handler != null)
			{
				ActiveAction.handler(null, null);	
			}
		}
	}
	
	void OnScaleDone()
	{
		if (stateScale == EStateScale.begin)
		{
			stateScale = EStateScale.done;
			if (Tween != null) {
				stateScale = EStateScale.done;
				Tween.to = Vector3.one;
				Tween.eventReceiver = this.gameObject;
				Tween.callWhenFinished = "OnScaleDone";
				TweenScale.Begin(this.gameObject, 0.2f, Tween.to);
				Tween.enabled = true;
			}
		}
		
		if (stateScale == EStateScale.done)
		{
			stateScale = EStateScale.invalid;
			if (ActiveAction != null && ActiveAction.handler != null)
			{
				ActiveAction.handler(null,null);	
			}
			ActiveAction = null;
			
			// Dequeued requests go straight to StartAction, bypassing DoScale's check.
			if(actionsqueue != null && actionsqueue.Count>0)
			{
				ActiveAction = actionsqueue.Dequeue();
				StartAction();
			}
		}	
	}
	
	void Start()
	{
	  	Tween = GetComponent<TweenScale>();
	}
}
