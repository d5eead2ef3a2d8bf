/*
 * Runs a tutorial step that points an arrow at a named target on screen and waits for a screen
 * release. Init may call the step's opening function, loads the arrow, parents it to the target's
 * object with an offset and depth, sends locks on slot-machine steps, and brings the step forward;
 * OnBroughtToFront then reports the step started. Stop and ResetLocks undo the locks and destroy
 * the arrow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class ArrowTutorial : TBaseAction
{
	private GameObject m_arrow;

	/// <summary>
	/// Built once, on first use, and shared by all instances; maps each target name to its case in
	/// the switch in Init.
	/// </summary>
	private static Dictionary<string, int> arrowTargetIndex;

	public ArrowTutorial()
	{
	}

	/// <summary>
	/// Init wires this to the screen's release; setting m_Stop ends the step.
	/// </summary>
	private void OnClickScreen()
	{
		this.m_Stop = true;
	}

	/// <summary>
	/// The step is in front: it reports itself started.
	/// </summary>
	private void OnBroughtToFront(object sender, EventArgs e)
	{
		this.StartDone();
	}

	protected override void Init(ElementTutorial et)
	{
		UIButtonMessage uIButtonMessage = base.gameObject.AddComponent<UIButtonMessage>();
		uIButtonMessage.functionName = "OnClickScreen";
		uIButtonMessage.target = base.transform.gameObject;
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnRelease;
		// Default local z of the arrow; the treasury and landscape targets change it to -3 and the
		// stable target to -4.
		float single = -2f;
		if (et.CallFuncInit != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(et.CallFuncInit);
		}
		if (et.m_GUIArrowTarget != "merchant")
		{
			// Local x/y offset of the arrow from its parent; it stays zero unless a case sets it.
			Vector3 zero = Vector3.zero;
			string str = "GUITutorArrowMerch";
			Transform transforms = null;
			string m_GUIArrowTarget = et.m_GUIArrowTarget;
			if (m_GUIArrowTarget != null)
			{
				if (ArrowTutorial.arrowTargetIndex == null)
				{
					Dictionary<string, int> strs = new Dictionary<string, int>(17)
					{
						{ "merchant", 0 },
						{ "tower", 1 },
						{ "gold_mine", 2 },
						{ "treasury", 3 },
						{ "wall", 4 },
						{ "road", 5 },
						{ "stable", 6 },
						{ "landscape", 7 },
						{ "bartender", 8 },
						{ "stranger", 9 },
						{ "slot_machine", 10 },
						{ "mining", 11 },
						{ "alchemy", 12 },
						{ "tutor_merch1", 13 },
						{ "skillbonus", 14 },
						{ "outfit", 15 },
						{ "comb_11", 16 }
					};
					ArrowTutorial.arrowTargetIndex = strs;
				}
				int num = 0;
				// An unknown target name leaves transforms null, so the arrow is given no parent.
				if (ArrowTutorial.arrowTargetIndex.TryGetValue(m_GUIArrowTarget, out num))
				{
					switch (num)
					{
						case 0:
						{
							zero.x = 50f;
							zero.y = 50f;
							transforms = GameObject.Find("Merchant").transform;
							break;
						}
						case 1:
						{
							transforms = GameObject.Find("tutor_tower").transform;
							break;
						}
						case 2:
						{
							transforms = GameObject.Find("tutor_gold").transform;
							break;
						}
						case 3:
						{
							transforms = GameObject.Find("tutor_tre").transform;
							single = -3f;
							break;
						}
						case 4:
						{
							transforms = GameObject.Find("tutor_wall").transform;
							break;
						}
						case 5:
						{
							transforms = GameObject.Find("tutor_road").transform;
							break;
						}
						case 6:
						{
							transforms = GameObject.Find("tutor_stable").transform;
							single = -4f;
							break;
						}
						case 7:
						{
							transforms = GameObject.Find("tutor_land").transform;
							single = -3f;
							break;
						}
						case 8:
						{
							transforms = GameObject.Find("tutor_bart_slot").transform;
							break;
						}
						case 9:
						{
							transforms = GameObject.Find("tutor_strang").transform;
							break;
						}
						case 10:
						{
							zero.x = 50f;
							transforms = GameObject.Find("tutor_bart_slot").transform;
							break;
						}
						case 11:
						{
							zero.x = 50f;
							transforms = GameObject.Find("tutor_mining").transform;
							break;
						}
						case 12:
						{
							zero.x = -50f;
							transforms = GameObject.Find("tutor_alchemy").transform;
							break;
						}
						case 13:
						{
							transforms = GameObject.Find("tutor_target1").transform;
							break;
						}
						case 14:
						{
							transforms = GameObject.Find("tutor_target2").transform;
							break;
						}
						case 15:
						{
							transforms = GameObject.Find("tutor_target3").transform;
							break;
						}
						case 16:
						{
							transforms = GameObject.Find("comb_11").transform;
							zero.x = -108f;
							break;
						}
					}
				}
			}
			// For slot_tutor_2 the current combination's object replaces whatever the element
			// named, with x set to -108.
			if (this.m_et.CallFuncClose == "slot_tutor_2")
			{
				transforms = GameObject.Find(SlotMashineHandler.GetCombinationName()).transform;
				zero.x = -108f;
			}
			this.m_arrow = World.LoadGuiObject(str, "Arrow", false);
			// The arrow and its children receive the element's direction through UpdateDirection.
			this.m_arrow.BroadcastMessage("UpdateDirection", et.m_ArrowToObject);
			this.m_arrow.transform.parent = transforms;
			// Scale and position are set after parenting, so they are local to the target object.
			this.m_arrow.transform.localScale = Vector3.one;
			Vector3 localPosition = this.m_arrow.transform.localPosition;
			localPosition.z = single;
			localPosition.x = zero.x;
			localPosition.y = zero.y;
			this.m_arrow.transform.localPosition = localPosition;
		}
		// Slot-machine steps other than slot_tutor_2 send the element's own name list with the
		// lock; slot_tutor_2 sends the arrow and combination names instead.
		if (this.m_et.m_ScreenIDTutor == EScreenID.slot_mashine && this.m_et.CallFuncClose != "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(true, this.m_et.m_NotDisableElementNames);
		}
		if (this.m_et.CallFuncClose == "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(true, SlotMashineHandler.GetArrowAndCombinationNames());
		}
		// OnBroughtToFront is passed as the callback for when the step is brought to the front.
		this.BringToFront(et, new EventHandler(this.OnBroughtToFront));
	}

	/// <summary>
	/// Sends SetEnable with Enabled = !disable to the character, which may lack a receiver, and
	/// then with the given names to the object found by PanelNames.bny(); a disable of true sends
	/// Enabled false.
	/// </summary>
	private void RemoveSlotMashineStopButton(bool disable, string[] arr)
	{
		StringListInfo characterLock = new StringListInfo();
		characterLock.Enabled = !disable;
		World.GetCharacter().SendMessage("SetEnable", characterLock, SendMessageOptions.DontRequireReceiver);
		GameObject gameObject = GameObject.Find(PanelNames.bny());
		StringListInfo buttonLock = new StringListInfo();
		buttonLock.Enabled = !disable;
		buttonLock.Values = arr;
		gameObject.SendMessage("SetEnable", buttonLock);
	}

	/// <summary>
	/// Mirrors Init: runs the close function, sends the same name list with Enabled true, notifies
	/// listeners and destroys the arrow.
	/// </summary>
	protected override void Stop()
	{
		if (this.m_et.CallFuncClose != string.Empty)
		{
			World.GetCurrentScreenBase().CallFunc(this.m_et.CallFuncClose);
		}
		if (this.m_et.m_ScreenIDTutor == EScreenID.slot_mashine && this.m_et.CallFuncClose != "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(false, this.m_et.m_NotDisableElementNames);
		}
		if (this.m_et.CallFuncClose == "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(false, SlotMashineHandler.GetArrowAndCombinationNames());
		}
		this.Notify(null, null);
		UnityEngine.Object.Destroy(this.m_arrow);
	}

	/// <summary>
	/// Sends the same releases as Stop and destroys the arrow, without calling the close function
	/// or notifying, then marks the step stopped.
	/// </summary>
	internal override void ResetLocks()
	{
		if (this.m_et.m_ScreenIDTutor == EScreenID.slot_mashine && this.m_et.CallFuncClose != "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(false, this.m_et.m_NotDisableElementNames);
		}
		if (this.m_et.CallFuncClose == "slot_tutor_2")
		{
			this.RemoveSlotMashineStopButton(false, SlotMashineHandler.GetArrowAndCombinationNames());
		}
		UnityEngine.Object.Destroy(this.m_arrow);
		this.m_Stop = true;
	}
}
