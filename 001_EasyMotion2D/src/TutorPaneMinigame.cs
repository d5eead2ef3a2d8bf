/*
 * Drives one tutorial hint pane over a minigame. Init stores the step settings, and Start shows
 * the label, the arrow and one of two swipe hints. The pane then either passes presses through to
 * whatever lies under it, or, on click, records the step and replays the click on the objects
 * beneath. Init calls Start again when the pane has already started, so settings can change after
 * the pane appears. m_bUseClick chooses between the pass-through press mode and the click-to-close
 * mode.
 */
using UnityEngine;
using System;

public class TutorPaneMinigame : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;
	[SerializeField]
	private TutorialSwipe m_Swipe;
	[SerializeField]
	private TutorialSwipe m_SwipeLR;
	[SerializeField]
	private TutorArrowHandler m_TutorArrow;
	private int m_nLocID;
	/// <summary>
	/// TUTOR_CANCEL means no tutorial flag is tied to this pane, so Start skips the already-done
	/// check and OnClick saves no progress.
	/// </summary>
	private TutorialFlags m_PeckRank;
	private bool m_bIsSwipe;
	private Vector3 m_From;
	private Vector3 m_To;
	private EventHandler m_pEventHandler;
	private bool m_bUseProgress;
	private bool m_bStarted;
	private bool m_bReverse;
	/// <summary>
	/// When false, OnPress forwards presses to objects under the pointer and OnClick does nothing.
	/// When true, a click closes the pane.
	/// </summary>
	private bool m_bUseClick;
	private ArrowTutorialInfo m_Arrow;
	
	public TutorPaneMinigame()
	{
		this.m_PeckRank = TutorialFlags.TUTOR_CANCEL;
		this.m_From = Vector3.zero;
		this.m_To = Vector3.zero;
		this.m_bUseProgress = true;
		this.m_bUseClick = true;
	}
	
	/// <summary>
	/// Sets the close mode and arrow before delegating, so a rerun of Start inside the base Init
	/// already sees them.
	/// </summary>
	internal void Init(bool checkSteps, int textId, TutorialFlags stepID, bool arrow, EventHandler callback, bool delegatePass, Vector3 infoPosition, Vector3 pressStartPos, ArrowTutorialInfo initParam, bool closeState)
	{
		this.m_bUseClick = closeState;
		this.m_Arrow = initParam;
		this.Init(checkSteps, textId, stepID, arrow, callback, delegatePass, infoPosition, pressStartPos);
	}
	
	/// <summary>
	/// Leaves m_bUseClick at its current value, which is true unless an earlier call changed it.
	/// </summary>
	internal void Init(bool checkSteps, int textId, TutorialFlags stepID, bool arrow, EventHandler callback, bool delegatePass, Vector3 infoPosition, Vector3 pressStartPos, ArrowTutorialInfo initParam)
	{
		this.m_Arrow = initParam;
		this.Init(checkSteps, textId, stepID, arrow, callback, delegatePass, infoPosition, pressStartPos);
	}
	
	internal void Init(bool _use_set_progress, int _locID, TutorialFlags _prg, bool _reverse, EventHandler ev, bool isSwipe, Vector3 m_From, Vector3 m_To)
	{
		this.m_bUseProgress = _use_set_progress;
		this.m_bReverse = _reverse;
		this.m_pEventHandler = ev;
		this.m_bIsSwipe = isSwipe;
		this.m_nLocID = _locID;
		this.m_PeckRank = _prg;
		this.m_From = m_From;
		this.m_To = m_To;
		// Only re-applies when Start has already run; otherwise the stored values wait for the
		// first Start call.
		if (this.m_bStarted)
		{
			this.Start();
		}
	}
	
	private void Start()
	{
		// A pane whose flag is no longer clear has already been completed, so its object is
		// destroyed. Destroy takes effect later, so the rest of Start still runs.
		if (this.m_PeckRank != TutorialFlags.TUTOR_CANCEL && !World.ActiveAction.IsFlagClear(this.m_PeckRank))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (this.m_Arrow != null && this.m_TutorArrow != null)
		{
			this.m_TutorArrow.transform.localPosition = this.m_Arrow.m_StartPos;
			this.m_TutorArrow.UpdateDirection(this.m_Arrow.m_direction);
		}
		if (this.m_Arrow == null && this.m_TutorArrow != null)
		{
			TransformTools.SetActiveRecursively(this.m_TutorArrow.gameObject, false);
		}
		// Both swipe hints must be assigned for either to be shown. With isSwipe false both are
		// hidden, and reverse picks the LR hint over the normal one.
		if (!this.m_bIsSwipe)
		{
			if (this.m_Swipe != null)
			{
				TransformTools.SetActiveRecursively(this.m_Swipe.gameObject, false);
			}
			if (this.m_SwipeLR != null)
			{
				TransformTools.SetActiveRecursively(this.m_SwipeLR.gameObject, false);
			}
		}
		else if (this.m_bReverse)
		{
			if (this.m_SwipeLR != null && this.m_Swipe != null)
			{
				TransformTools.SetActiveRecursively(this.m_Swipe.gameObject, false);
				TransformTools.SetActiveRecursively(this.m_SwipeLR.gameObject, true);
				this.m_SwipeLR.m_FromPoint = this.m_From;
				this.m_SwipeLR.m_ToPoint = this.m_To;
			}
		}
		else if (this.m_SwipeLR != null && this.m_Swipe != null)
		{
			TransformTools.SetActiveRecursively(this.m_Swipe.gameObject, true);
			TransformTools.SetActiveRecursively(this.m_SwipeLR.gameObject, false);
			this.m_Swipe.m_FromPoint = this.m_From;
			this.m_Swipe.m_ToPoint = this.m_To;
		}
		this.m_Label.LocaleID = this.m_nLocID;
		this.m_bStarted = true;
	}
	
	private void OnPress(bool pressed)
	{
		if (!this.m_bUseClick)
		{
			// Casts through every collider under the pointer, up to 100000 units, and skips this
			// pane's own object so the message does not loop back to it.
			Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] array = Physics.RaycastAll(ray, 100000f);
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].collider != null && array[i].collider.gameObject != null && array[i].collider.gameObject != base.gameObject)
				{
					array[i].collider.gameObject.SendMessage("OnPress", pressed);
				}
			}
		}
	}
	
	private void OnClick()
	{
		if (!this.m_bUseClick)
		{
			return;
		}
		// Progress is saved and the end packet queued before the click is replayed, and only when
		// a flag is set and Init allowed progress.
		if (this.m_PeckRank != TutorialFlags.TUTOR_CANCEL && this.m_bUseProgress)
		{
			World.ActiveAction.SetFlag(this.m_PeckRank);
			ServerHandler.QueuePacket(new EndTutorialPacket());
		}
		Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] array = Physics.RaycastAll(ray, 100000f);
		for (int i = 0; i < array.Length; i++)
		{
			// Each hit can get two messages: OnClick if it has a UIButtonColored, and
			// OnPress(true) from the first puzzle handler type it carries, checked in the order
			// 15-puzzle, then puzzle, then hidden objects.
			if (array[i].collider != null && array[i].collider.gameObject != null)
			{
				UIButtonColored component = array[i].collider.gameObject.GetComponent<UIButtonColored>();
				if (component != null)
				{
					component.gameObject.SendMessage("OnClick");
				}
				GUIPuzzle15ElementHandler component2 = array[i].collider.gameObject.GetComponent<GUIPuzzle15ElementHandler>();
				if (component2 != null)
				{
					// The touch's current and pressed objects are set to the handler first, so it
					// treats the forwarded press as its own touch.
					UIBaseCamera.currentTouch.current = (UIBaseCamera.currentTouch.pressed = component2.gameObject);
					component2.gameObject.SendMessage("OnPress", true);
				}
				else
				{
					GUIPuzzleElementHandler component3 = array[i].collider.gameObject.GetComponent<GUIPuzzleElementHandler>();
					if (component3 != null)
					{
						UIBaseCamera.currentTouch.current = (UIBaseCamera.currentTouch.pressed = component3.gameObject);
						component3.gameObject.SendMessage("OnPress", true);
					}
					else
					{
						GUIHiddenObjectsElementHandler component4 = array[i].collider.gameObject.GetComponent<GUIHiddenObjectsElementHandler>();
						if (component4 != null)
						{
							UIBaseCamera.currentTouch.current = (UIBaseCamera.currentTouch.pressed = component4.gameObject);
							component4.gameObject.SendMessage("OnPress", true);
						}
					}
				}
			}
		}
		// The pane hides itself before the callback, which receives a null sender and null
		// arguments.
		TransformTools.SetActiveRecursively(base.gameObject, false);
		if (this.m_pEventHandler != null)
		{
			this.m_pEventHandler(null, null);
		}
	}
}
