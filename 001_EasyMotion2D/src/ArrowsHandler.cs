/*
 * Drives two groups of four navigation arrow buttons, left and right, whose targets and labels
 * depend on the current scene and screen. Start reads the buttons "Button1" to "Button4" under
 * each group into dictionaries keyed by GameObject instance ID, with arrays keeping slot order.
 * ProcessShowing(bool) rewrites each slot's target screen, label, row and column from the scene
 * state, then tweens the groups to a shown or off-screen height. A click either asks the scene
 * handler to scroll and waits for a one-shot UIDraggablePanel.LocationChanged event, or opens the
 * target screen through World. Visibility follows the "SHOW_ARROWS" PlayerPrefs entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowsHandler : MonoBehaviour
{
	/// <summary>
	/// Each group must have children named Button1 to Button4; Start throws a
	/// NullReferenceException if Transform.Find returns null for one of them.
	/// </summary>
	public Transform		LeftArrows;
	public Transform		RightArrows;
	
	/// <summary>
	/// Receives the "ResetCurrscreen" and "ShowUpdateWnd" messages; while it is null, clicks on
	/// arrows for 2D screens do nothing.
	/// </summary>
	public Transform		m_SceneHandler;
	
	/// <summary>
	/// Keyed by the button's instance ID, so OnArrowClick can map the clicked GameObject straight
	/// to its slot data.
	/// </summary>
	private Dictionary<int, ScreenLabelInfo> m_ArrowsLeft = new Dictionary<int, ScreenLabelInfo>();
	private Dictionary<int, ScreenLabelInfo> m_ArrowsRight = new Dictionary<int, ScreenLabelInfo>();
	
	/// <summary>
	/// Slot i holds the instance ID of "Button(i+1)", which lets ProcessShowing address each button
	/// by position.
	/// </summary>
	private int[] m_ArrowsIDLeft		= new int[4];
	private int[] m_ArrowsIDRight 		= new int[4];
	
	/// <summary>
	/// Its isVillage flag and ScenePanel.CurrentScreen choose the layout; while it is null,
	/// ProcessShowing(bool) returns without changing or moving anything.
	/// </summary>
	public SceneHandler scene;
	
	/// <summary>
	/// The y height the groups tween to when shown. Each matched layout sets it to -175 or -170; it
	/// stays -250 until the first match.
	/// </summary>
	private float m_HiddenPosY = -250;
	
	/// <summary>
	/// The arrow clicked for a 2D screen, kept until the next LocationChanged event, which passes
	/// it to "ShowUpdateWnd" and then clears it.
	/// </summary>
	private ScreenLabelInfo m_ForcedScreen = null;
	
	//----------------------------------
	private void EnableArrows(bool enable)
	{
		// Save() writes the preference to disk at once, so the choice survives a restart; both
		// ArrowsVisible and OnEnable read this key.
		PlayerPrefs.SetInt("SHOW_ARROWS", enable ? 1 : 0);
		PlayerPrefs.Save ();
		
		if (!enable)
		{
			ForceHide();
		}
		else
		{
			ReinitArrows();
		}
	}
	
	//----------------------------------
	private void Awake()
	{
		// Moves both groups to y = -450 before Start has built the tables, so the arrows start
		// off-screen.
		ForceHide();
	}
	
	//----------------------------------
	private void Start()
	{
		for (int i = 0; i < 4; ++i)
		{
			GameObject arrowUI = LeftArrows.Find("Button" + (i + 1)).gameObject;
						
			ScreenLabelInfo arrow = new ScreenLabelInfo();
			
			// Unity's GetComponentInChildren skips inactive objects, so the button is switched on
			// just long enough to find its UILabel, and its old state is restored afterwards.
			bool oldActive = arrowUI.active;
			TransformTools.SetActiveRecursively(arrowUI, true);
			
			arrow.Label = arrowUI.GetComponentInChildren<UILabel>();
						
			m_ArrowsLeft.Add(arrowUI.GetInstanceID(), arrow);
			
			m_ArrowsIDLeft[i] = arrowUI.GetInstanceID();
			
			TransformTools.SetActiveRecursively(arrowUI, oldActive);
		}
		
		for (int i = 0; i < 4; ++i)
		{
			GameObject arrowUI = RightArrows.Find("Button" + (i + 1)).gameObject;
						
			ScreenLabelInfo arrow = new ScreenLabelInfo();
			
			bool oldActive = arrowUI.active;
			TransformTools.SetActiveRecursively(arrowUI, true);

			arrow.Label = arrowUI.GetComponentInChildren<UILabel>();
			
			m_ArrowsRight.Add(arrowUI.GetInstanceID(), arrow);
			
			m_ArrowsIDRight[i] = arrowUI.GetInstanceID();
			
			TransformTools.SetActiveRecursively(arrowUI, oldActive);
		}
		
		// The key defaults to 0, so a fresh install keeps the arrows hidden until
		// EnableArrows(true) stores 1.
		if (ArrowsVisible())
		{
			ProcessShowing(false);
		}
		else
		{
			ForceHide();
		}
	}
	
	//----------------------------------
	private void OnEnable()
	{
		// Unity runs OnEnable before the first Start, when the tables are still empty. The
		// ContainsKey guards in ProcessShowing then skip every slot, so only the groups move.
		if (!ArrowsVisible())
		{
			ForceHide();
		}
		else
		{
			ReinitArrows();
		}
	}
	
	private bool ArrowsVisible()
	{
		return (PlayerPrefs.GetInt("SHOW_ARROWS", 0) == 1);
	}
	
	//----------------------------------
	private void OnArrowClick(GameObject go)
	{
		// Right slots are checked first; an ID in neither table is ignored. In the non-village
		// screen 0, right Button1 targets wall, which is 2D, so the scene handler gets Column -1.
		// In screen -1, left Button1 targets tower, which is not 2D, so World opens tower with
		// ScorePoint(-1, zero).
		int instanceID = go.GetInstanceID();
		
		if (m_ArrowsRight.ContainsKey(instanceID))
		{
			if (Is2DScreen(m_ArrowsRight[instanceID].Screen))
			{
				ProcessShowing(m_ArrowsRight[instanceID]);
			}
			else
			{
				// The same ScorePoint object is both data.State and the third argument.
				ScreenSaveData data = new ScreenSaveData();
				data.State = new ScorePoint(m_ArrowsRight[instanceID].Row, Vector3.zero);
				
				World.ShowScreenWithTag(m_ArrowsRight[instanceID].Screen, data, data.State);
			}
		}
		else if (m_ArrowsLeft.ContainsKey(instanceID))
		{
			if (Is2DScreen(m_ArrowsLeft[instanceID].Screen))
			{
				ProcessShowing(m_ArrowsLeft[instanceID]);
			}
			else
			{
				ScreenSaveData data = new ScreenSaveData();
				data.State = new ScorePoint(m_ArrowsLeft[instanceID].Row, Vector3.zero);
				
				World.ShowScreenWithTag(m_ArrowsLeft[instanceID].Screen, data, data.State);
			}
		}
	}
	
	private bool Is2DScreen(EScreenID ScreenID)
	{
		// Only these four IDs take the scroll path through ProcessShowing(ScreenLabelInfo); every
		// other screen is opened through World.ShowScreenWithTag.
		return ScreenID == EScreenID.wall
			|| ScreenID == EScreenID.landscape
			|| ScreenID == EScreenID.stable
			|| ScreenID == EScreenID.road;
	}
	
	private void ProcessShowing(ScreenLabelInfo arrow)
	{
		if (m_SceneHandler == null)
			return;
		
		if (m_SceneHandler != null)
		{
			m_ForcedScreen = arrow;
			
			// The slot's Column is the scroll target. The event is subscribed after the message is
			// sent, so it fires on the next location change.
			m_SceneHandler.SendMessage("ResetCurrscreen", arrow.Column, SendMessageOptions.DontRequireReceiver);
			UIDraggablePanel.LocationChanged += LocationChanged;
		}
		
		// The LocationChanged handler is a delegate on a static event, so it still runs after this
		// object is deactivated; OnEnable reapplies the preference when the object comes back.
		TransformTools.SetActiveRecursively(gameObject, false);
	}
	
	private void LocationChanged(int loc)
	{
		// Unsubscribing first makes the handler one-shot, so later panel moves do not resend
		// "ShowUpdateWnd".
		UIDraggablePanel.LocationChanged -= LocationChanged;
		
		if (m_ForcedScreen != null)
		{
			if (m_SceneHandler != null)
			{
				m_SceneHandler.SendMessage("ShowUpdateWnd", m_ForcedScreen);
			}
		}
				
		m_ForcedScreen = null;
	}
	
	private void OnDragPanel(string state)
	{
		// When dragging starts with arrows enabled, ProcessShowing(true) skips the layout step and
		// tweens both groups to -450. When dragging ends, the layout is rebuilt for whatever
		// screen the drag reached.
		if (state == "start")
		{
			if (ArrowsVisible())
			{
				ProcessShowing(true);
			}
			else
			{
				ForceHide();
			}
		}
		
		if (state == "end")
		{
			ProcessShowing(false);
		}
	}
	
	private void ForceHide()
	{
		// -450 is the off-screen height; unlike the tween in ProcessShowing, this sets it at once
		// and ignores the preference.
		Vector3 pos_li = LeftArrows.transform.localPosition;
		pos_li.y = -450;
		LeftArrows.transform.localPosition = pos_li;
		
		Vector3 pos_ri = RightArrows.transform.localPosition;
		pos_ri.y = -450;
		RightArrows.transform.localPosition = pos_ri;
	}
	
	private void ReinitArrows()
	{
		// The groups are first snapped off-screen, then tweened up from there to the layout's
		// height.
		ForceHide();
		ProcessShowing(false);
	}
	
	private void ProcessShowing(bool hide)
	{
		if (scene == null)
		{
			return;
		}
		
		// With hide true, both flags start true and the layout switch is skipped, so both groups
		// go to -450.
		bool leftReset = hide;
		bool rightReset = hide;
			
		if (!hide)
		{		
			int i = 0;
			
			if (scene != null && scene.ScenePanel)
			{
				// Without a ScenePanel, the index stays 0, which picks the "3D view" layout in a
				// village or the "wall" layout elsewhere.
				i = scene.ScenePanel.CurrentScreen;
			}
			
			if (scene.isVillage)
			{
				switch (i)
				{
					// inside village
					case 1:
						// The group that is switched off also gets its reset flag, so it tweens to
						// -450 as well.
						TransformTools.SetActiveRecursively(LeftArrows.gameObject, false);
						TransformTools.SetActiveRecursively(RightArrows.gameObject, true);
						
						leftReset 	= true;
						rightReset 	= false;
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[0]))
						{
							m_ArrowsRight[m_ArrowsIDRight[0]].Screen		= EScreenID.arena;
							m_ArrowsRight[m_ArrowsIDRight[0]].Label.LocaleID= World.GetScreenResourceId(EScreenID.arena);
							m_ArrowsRight[m_ArrowsIDRight[0]].Row 			= 1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[1]))
						{
							m_ArrowsRight[m_ArrowsIDRight[1]].Screen		= EScreenID.inf_board;
							m_ArrowsRight[m_ArrowsIDRight[1]].Label.LocaleID= World.GetScreenResourceId(EScreenID.inf_board);
							m_ArrowsRight[m_ArrowsIDRight[1]].Row 			= 1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[2]))
						{
							m_ArrowsRight[m_ArrowsIDRight[2]].Screen		= EScreenID.tavern;
							m_ArrowsRight[m_ArrowsIDRight[2]].Label.LocaleID= World.GetScreenResourceId(EScreenID.tavern);
							m_ArrowsRight[m_ArrowsIDRight[2]].Row 			= 1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[3]))
						{
							m_ArrowsRight[m_ArrowsIDRight[3]].Screen		= EScreenID.guard;
							m_ArrowsRight[m_ArrowsIDRight[3]].Label.LocaleID= World.GetScreenResourceId(EScreenID.guard);
							m_ArrowsRight[m_ArrowsIDRight[3]].Row 			= 1;
						}
						
						// Only Screen, Label and Row are rewritten in village layouts; Column
						// keeps whatever value a non-village layout last set.
						m_HiddenPosY = -175;
						break;
					// 3D view
					case 0:
						TransformTools.SetActiveRecursively(LeftArrows.gameObject, true);
						TransformTools.SetActiveRecursively(RightArrows.gameObject, true);
						
						leftReset 	= false;
						rightReset 	= false;
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[0]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Screen 			= EScreenID.cave;
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.cave);
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Row 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[1]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Screen 			= EScreenID.shrooms;
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.shrooms);
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Row 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[2]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Screen 			= EScreenID.fair;
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.fair);
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Row 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[3]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Screen 			= EScreenID.forge_village;
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.forge_village);
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Row 			= 0;
						}

						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[0]))
						{
							m_ArrowsRight[m_ArrowsIDRight[0]].Screen 		= EScreenID.merchant;
							m_ArrowsRight[m_ArrowsIDRight[0]].Label.LocaleID= World.GetScreenResourceId(EScreenID.merchant);
							m_ArrowsRight[m_ArrowsIDRight[0]].Row 			= 0;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[1]))
						{
							m_ArrowsRight[m_ArrowsIDRight[1]].Screen 		= EScreenID.mansion;
							m_ArrowsRight[m_ArrowsIDRight[1]].Label.LocaleID= World.GetScreenResourceId(EScreenID.mansion);
							m_ArrowsRight[m_ArrowsIDRight[1]].Row 			= 0;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[2]))
						{
							m_ArrowsRight[m_ArrowsIDRight[2]].Screen 		= EScreenID.market;
							m_ArrowsRight[m_ArrowsIDRight[2]].Label.LocaleID= World.GetScreenResourceId(EScreenID.market);
							m_ArrowsRight[m_ArrowsIDRight[2]].Row 			= 0;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[3]))
						{
							m_ArrowsRight[m_ArrowsIDRight[3]].Screen 		= EScreenID.guild;
							m_ArrowsRight[m_ArrowsIDRight[3]].Label.LocaleID= World.GetScreenResourceId(EScreenID.guild);
							m_ArrowsRight[m_ArrowsIDRight[3]].Row 			= 0;
						}
						
						// This layout is the only one that shows both groups and the only one that
						// uses -170.
						m_HiddenPosY = -170;
						break;
					// outside village
					case -1:
						TransformTools.SetActiveRecursively(LeftArrows.gameObject, true);
						TransformTools.SetActiveRecursively(RightArrows.gameObject, false);
						
						leftReset 	= false;
						rightReset 	= true;
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[0]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Screen 			= EScreenID.arena;
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.arena);
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Row 			= -1;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[1]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Screen 			= EScreenID.inf_board;
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.inf_board);
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Row 			= -1;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[2]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Screen 			= EScreenID.tavern;
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.tavern);
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Row 			= -1;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[3]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Screen 			= EScreenID.guard;
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.guard);
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Row 			= -1;
						}						
						
						m_HiddenPosY = -175;
						break;
				}
			}
			else
			{
				// Outside a village only screens 0 and -1 match. For any other index, both reset
				// flags stay false and both groups tween to the last m_HiddenPosY without new
				// targets.
				switch(i)
				{
					// wall
					case 0:
						TransformTools.SetActiveRecursively(LeftArrows.gameObject, false);
						TransformTools.SetActiveRecursively(RightArrows.gameObject, true);
						
						leftReset 	= true;
						rightReset 	= false;
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[0]))
						{
							m_ArrowsRight[m_ArrowsIDRight[0]].Screen 		= EScreenID.wall;
							m_ArrowsRight[m_ArrowsIDRight[0]].Label.LocaleID= World.GetScreenResourceId(EScreenID.wall);
							m_ArrowsRight[m_ArrowsIDRight[0]].Row 			= 0;
							// Every right slot gets Column -1, which OnArrowClick passes to
							// "ResetCurrscreen" for the 2D screens.
							m_ArrowsRight[m_ArrowsIDRight[0]].Column 		= -1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[1]))
						{
							m_ArrowsRight[m_ArrowsIDRight[1]].Screen 		= EScreenID.road;
							m_ArrowsRight[m_ArrowsIDRight[1]].Label.LocaleID= World.GetScreenResourceId(EScreenID.road);
							m_ArrowsRight[m_ArrowsIDRight[1]].Row 			= 0;
							m_ArrowsRight[m_ArrowsIDRight[1]].Column 		= -1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[2]))
						{
							m_ArrowsRight[m_ArrowsIDRight[2]].Screen 		= EScreenID.landscape;
							m_ArrowsRight[m_ArrowsIDRight[2]].Label.LocaleID= World.GetScreenResourceId(EScreenID.landscape);
							m_ArrowsRight[m_ArrowsIDRight[2]].Row 			= 0;
							m_ArrowsRight[m_ArrowsIDRight[2]].Column 		= -1;
						}
						
						if (m_ArrowsRight.ContainsKey(m_ArrowsIDRight[3]))
						{
							m_ArrowsRight[m_ArrowsIDRight[3]].Screen 		= EScreenID.stable;
							m_ArrowsRight[m_ArrowsIDRight[3]].Label.LocaleID= World.GetScreenResourceId(EScreenID.stable);
							m_ArrowsRight[m_ArrowsIDRight[3]].Row 			= 0;
							m_ArrowsRight[m_ArrowsIDRight[3]].Column 		= -1;
						}
						
						m_HiddenPosY = -175;
						break;
					
					// 3D city
					case -1:
						TransformTools.SetActiveRecursively(LeftArrows.gameObject, true);
						TransformTools.SetActiveRecursively(RightArrows.gameObject, false);
						
						leftReset 	= false;
						rightReset 	= true;
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[0]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Screen 			= EScreenID.tower;
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.tower);
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Row 			= -1;
							// Column 0 matters only if a clicked target is a 2D screen; none of
							// these four is, so they open through World.
							m_ArrowsLeft[m_ArrowsIDLeft[0]].Column 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[1]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Screen 			= EScreenID.treasury;
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.treasury);
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Row 			= -1;
							m_ArrowsLeft[m_ArrowsIDLeft[1]].Column 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[2]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Screen 			= EScreenID.village;
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.village);
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Row 			= -1;
							m_ArrowsLeft[m_ArrowsIDLeft[2]].Column 			= 0;
						}
						
						if (m_ArrowsLeft.ContainsKey(m_ArrowsIDLeft[3]))
						{
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Screen 			= EScreenID.golden_mine;
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Label.LocaleID 	= World.GetScreenResourceId(EScreenID.golden_mine);
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Row 			= -1;
							m_ArrowsLeft[m_ArrowsIDLeft[3]].Column 			= 0;
						}
						
						m_HiddenPosY = -175;
						break;
				}
			}
		}
		
		// Group activation and slot data are updated even when the preference is off; only the
		// movement below needs it.
		bool arrows_visible = ArrowsVisible();
		
		if (arrows_visible)
		{
			if (LeftArrows != null)
			{
				Vector3 pos_l = LeftArrows.localPosition;
				// A 0.15 s tween to -450 when the group is hidden or reset, otherwise to
				// m_HiddenPosY; for example, village screen 1 sends the left group to -450 and the
				// right group to -175.
				pos_l.y = (hide || leftReset) ? -450 : m_HiddenPosY;
				TweenPosition.Begin(LeftArrows.gameObject, 0.15f, pos_l);
			}
			
			if (RightArrows != null)
			{
				Vector3 pos_r = RightArrows.localPosition;
				pos_r.y = (hide || rightReset) ? -450 : m_HiddenPosY;
				TweenPosition.Begin(RightArrows.gameObject, 0.15f, pos_r);
			}
		}
	}
}
