/*
 * Runs a tutorial step that ends on a screen click while holding the "tutorial" input lock. Init
 * adds a click handler and brings the step forward. It reports the step started and starts a
 * WaitForTime coroutine whose callback, OnWaitDone, releases the lock. Then it takes the lock and,
 * if the element asks for one, attaches a swipe hint under a named parent. Stop calls the close
 * function and notifies; ResetLocks then releases the lock, marks the step stopped and destroys
 * the hint.
 */
using System;
using System.Collections;
using UnityEngine;

internal partial class WaitTutorial : TBaseAction
{
	private GameObject m_swipe;

	private ArrayList list;

	public WaitTutorial()
	{
	}

	private void OnClickScreen()
	{
		this.m_Stop = true;
	}

	protected override void Init(ElementTutorial et)
	{
		this.list = new ArrayList();
		UIButtonMessage uIButtonMessage = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage.functionName = "OnClickScreen";
		uIButtonMessage.target = base.transform.gameObject;
		this.BringToFront(et);
		WrapAssignDelegate wrapAssignDelegate = new WrapAssignDelegate(new AssignDelegate(this.OnWaitDone), 1f);
		this.StartDone();
		World.Instance.StartNamedCoroutine("WaitForTime", wrapAssignDelegate);
		// SetTutorialLock(true) sets a lock that ResetLocks clears with SetTutorialLock(false).
		this.SetTutorialLock(true);
		if (et.UseSwipeObject)
		{
			string str = (et.SwipeLR ? "GUITutorSwipeHandLR" : "GUITutorSwipeHand");
			this.m_swipe = World.LoadGuiObject(str, "Swipe", false);
			GameObject gameObject = GameObject.Find(et.SwipeParentName);
			// With no parent found, the hint keeps the placement LoadGuiObject gave it.
			if (gameObject != null)
			{
				this.m_swipe.transform.parent = gameObject.transform;
				this.m_swipe.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Holds (true) or releases (false) the "tutorial" input lock, so the screen takes no press
	/// until the wait is over.
	/// </summary>
	private void SetTutorialLock(bool locked)
	{
		if (locked)
		{
			World.AddLock("tutorial");
		}
		else
		{
			World.RemoveLock("tutorial");
		}
	}

	private void OnWaitDone(UnityEngine.Object sender, WrapAssignDelegate e)
	{
		World.RemoveLock("tutorial");
	}

	protected override void Stop()
	{
		if (this.m_et.CallFuncClose != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(this.m_et.CallFuncClose);
		}
		this.Notify(null, null);
		this.ResetLocks();
	}

	internal override void ResetLocks()
	{
		this.SetTutorialLock(false);
		this.m_Stop = true;
		UnityEngine.Object.Destroy(this.m_swipe);
	}
}
