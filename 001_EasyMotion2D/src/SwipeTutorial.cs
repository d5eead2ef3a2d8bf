/*
 * Runs a tutorial step that shows a swipe-hand hint and waits until the draggable panel settles on
 * the step's target location. Init loads the hint, subscribes OnLocationChanged to the static
 * LocationChanged event and reports the step started. Reaching the location sets m_Stop, and Stop
 * then releases the locks and notifies. ResetLocks unsubscribes, re-enables the character and, on
 * the village or mansion screen, the panel buttons.
 */
using System;
using UnityEngine;

internal partial class SwipeTutorial : TBaseAction
{
	private int pos;

	private GameObject m_swipe;

	public SwipeTutorial()
	{
		// Stays -1 until Init stores the target location.
		this.pos = -1;
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.m_swipe);
	}

	/// <summary>
	/// The panorama has settled on a location: reaching the step's target location ends the step.
	/// </summary>
	private void OnLocationChanged(int location)
	{
		if (location == this.pos)
		{
			this.m_Stop = true;
		}
	}

	protected override void Init(ElementTutorial parametrs)
	{
		string str = (parametrs.SwipeLR ? "GUITutorSwipeHandLR" : "GUITutorSwipeHand");
		this.m_swipe = World.LoadGuiObject(str, string.Concat("Swipe-", str), false);
		Vector3 localPosition = this.m_swipe.transform.localPosition;
		localPosition.z = -12f;
		localPosition.y = 30f;
		this.m_swipe.transform.localPosition = localPosition;
		this.pos = parametrs.m_Targetlocation;
		UIDraggablePanel.LocationChanged += new IntHandler(this.OnLocationChanged);
		World.GetUiRoot().BroadcastMessage("TutorialSet_ZOrderCollider", parametrs.zOrder, SendMessageOptions.DontRequireReceiver);
		this.StartDone();
	}

	protected override void Stop()
	{
		this.ResetLocks();
		this.Notify(null, null);
	}

	internal override void ResetLocks()
	{
		// A new delegate for the same method and target removes the earlier subscription, since
		// delegates compare equal by target and method.
		UIDraggablePanel.LocationChanged -= new IntHandler(this.OnLocationChanged);
		if (World.GetCharacter() != null)
		{
			StringListInfo characterLock = new StringListInfo();
			characterLock.Enabled = true;
			World.GetCharacter().SendMessage("SetEnable", characterLock, SendMessageOptions.DontRequireReceiver);
		}
		if (this.m_et.m_ScreenID == EScreenID.village)
		{
			GameObject gameObject = GameObject.Find(PanelNames.bli());
			if (gameObject != null)
			{
				StringListInfo buttonLock = new StringListInfo();
				// The village screen re-enables the ten buttons named Item1 through Item10; the
				// mansion screen sends the message with no name list.
				buttonLock.Values = new string[10];
				for (int i = 0; i < buttonLock.Values.Length; i++)
				{
					buttonLock.Values[i] = string.Concat("Item", (i + 1).ToString());
				}
				buttonLock.Enabled = true;
				gameObject.SendMessage("SetEnable", buttonLock);
			}
		}
		if (this.m_et.m_ScreenID == EScreenID.mansion)
		{
			GameObject gameObject1 = GameObject.Find(PanelNames.bli());
			if (gameObject1 != null)
			{
				StringListInfo buttonLock1 = new StringListInfo();
				buttonLock1.Enabled = true;
				gameObject1.SendMessage("SetEnable", buttonLock1);
			}
		}
		this.m_Stop = true;
	}
}
