/*
 * Runs the animated mini-game selection before a quest mini-game. The screen waits for its
 * background texture, then either shows the tutorial pane or goes straight to filling the reward
 * slots, spinning the compass and running a flashing highlight that lands on the selected reward.
 * After a short pause it either reports that there is no game or shows the start dialog. That
 * dialog's answer restarts or cancels the mini-game through the quest handler, and this object is
 * destroyed on every path that leaves the screen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GUIQuestGameSelectorHandler : MonoBehaviour {

	internal	QuestHandler	questHandler;
	internal	QuestInfo		questInfo;
	public		GUIQuestGameCompas	compas;
	
	public		UITexture		bgTexture;
	
	public		int				selectedQuestIndex;
	public		Transform[]		rewards;
	
	/// <summary>
	/// Slot highlighted at the end of the spin. It stays at 4 if no reward matches the selected
	/// one.
	/// </summary>
	private		int				hiLightedReward	= 4; // for game selection
	
	internal		EventHandler		selectionHandler	= null;
	
	[SerializeField]	TutorPaneMinigame	m_Tutor = null;
	
	/// <summary>
	/// Static flag that stays true while an instance is alive.
	/// </summary>
	internal static	bool				isActive	= false;
	
	private int oldHiLightID = -1;
	private int curHiLightID = -1;
	
	
	
	private void Awake()
	{
		isActive	=	true;
		// Setup waits for the texture load. The handler unsubscribes on its first call, so it runs
		// only once.
		bgTexture.m_EventTextureLoad += bgTexture_m_EventTextureLoad;
		
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
	}
	
	private void OnDestroy()
	{
		World.GetCharacter().SetHelpButtonVisible(true);
		isActive = false;
	}
	
	private void bgTexture_m_EventTextureLoad (object sender, System.EventArgs e)
	{
		bgTexture.m_EventTextureLoad -= bgTexture_m_EventTextureLoad;
		
		Start_ForTutorial ();
	}
	
	
	
	void Start_ForTutorial ()
	{
		// Without quest or mini-game data there is nothing to select, so the screen removes
		// itself.
		if (questInfo == null || questInfo.MiniGame == null)
		{
			Destroy(gameObject);
			return;
		}
		
		World.GetCharacter().SetViewState(ViewVisibilityMode.back);
		
		World.GetCharacter().SetHelpButtonVisible(false);
		
		
		
		
		UISlider [] sliders = gameObject.GetComponentsInChildren<UISlider>();
		for (int i = 0; i < sliders.Length; ++i)
		{
			sliders[i].NumberOfSteps	= 12;
		}
		
		
		
		
		
		bool shown	= World.ActiveAction.IsPartPending("MINIGAME");
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, shown);
		
		
		
		m_Tutor.Init(true, 2072, TutorialFlags.MINIGAME, false, OnClickTutorHO, false, Vector3.zero, Vector3.zero);
		
		// When the tutorial is pending, this work is deferred to OnClickTutorHO.
		if (!shown)
		{
			OnTutorHO ();
			
			
			
			compas.Init(questInfo.MiniGame, 2.4f);
			
			StartRewardSelection();
			
		}
		
	}
	
	void OnClickTutorHO (object sender, System.EventArgs e)
	{
		TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
		
		OnTutorHO ();
		
		
		
		compas.Init(questInfo.MiniGame, 2.4f);
		
		StartRewardSelection();
	}
	
	private void OnTutorHO ()
	{
		int i = 0;
		foreach (KeyValuePair<string, QuestMiniGame.QuestMiniGameReward> pair in questInfo.MiniGame.rewrdList)
		{
			// Rewards beyond the number of slots are skipped.
			if(rewards.Length <= i)	continue;
			
			Transform	t_reward		= rewards[i];
			UISprite	reward_label	= t_reward.FindChild("Icon").GetComponent<UISprite>(); // icon
			UILabel		reward_icon		= t_reward.FindChild("Label").GetComponent<UILabel>();  // text
			
			reward_label.spriteName = pair.Value.rewardIcon;
			reward_label.AutoPixelPerfect = true;
			reward_label.MakePixelPerfect();
			reward_icon.text = pair.Value.GetRevardStringValue();
			
			// Compared by reference, so the highlighted slot is the one holding the same reward
			// object as selectedReward.
			if (pair.Value == questInfo.MiniGame.selectedReward)
			{
				hiLightedReward	= i;
			}
			i++;
		}
	}
	
	
	void StartRewardSelection ()
	{
		// Steps an integer from 0 to 18 over two seconds, calling SetRewardHiLight on each step,
		// then calls OnGameSelected.
		TweenValueInt tv = TweenValueInt.Begin(gameObject, 2, 0, 18);
		tv.from = 0;
		tv.target = transform;
		tv.method = UITweener.Method.EaseOut;
		tv.functionName = "SetRewardHiLight";
		tv.eventReceiver = gameObject;
		tv.callWhenFinished = "OnGameSelected";
	}
	
	void OnGameSelected()
	{
		// target is null, so this second tween only acts as a one-second pause before
		// OnGameSelectedFinish.
		TweenValueInt tv = TweenValueInt.Begin(gameObject, 1, 0, 18);
		tv.from = 0;
		tv.target = null;
		tv.eventReceiver = gameObject;
		tv.callWhenFinished = "OnGameSelectedFinish";
	}
	
	void OnNoGameTutorClick (object sender, System.EventArgs e)
	{
		World.UpdateWindowState(ViewVisibilityMode.back_chat);
		Destroy(gameObject);
	}
	
	void OnGameSelectedFinish()
	{
		if (questInfo.MiniGame.currentGame.gameType == EQuestGame.none)
		{
			bool shown	= World.ActiveAction.IsPartPending("MINIGAME_NONE");
			TransformTools.SetActiveRecursively(m_Tutor.gameObject, shown);
			m_Tutor.Init(true, 2078, TutorialFlags.MINIGAME_NONE, false, OnNoGameTutorClick, false, Vector3.zero, Vector3.zero);
			
			if(!shown)
			{
				WrapWndParams wwp	= new WrapWndParams(2051);
				wwp.Caption			= Locale.GetText(1656);
				wwp.NoticeId		= "ib_stranger";
				wwp.text			= Locale.GetText(World.GetCharacter().IsActive() ? 2092 : 2051);
				    
				
				wwp.Buttons			= new System.Collections.ArrayList {EButton.Ok};
				wwp.Style			= OnNoGameDialogButton;
				wwp.sound			= EDialogSound.ui_pop_up;
				
				DialogManager.ShowDialogWindowNGUI(wwp);
			}
			
		} else
		{
			// Read now, because the pending tutorial parts decide between the start dialog and a
			// direct restart.
			bool shown	= World.ActiveAction.IsPartPending(TutorialFlags.MINIGAME_ST2.ToString());
			
			bool show_MINIGAME_HO	= World.ActiveAction.IsPartPending(TutorialFlags.MINIGAME_HO.ToString());
			bool show_MINIGAME_PZ		= World.ActiveAction.IsPartPending(TutorialFlags.MINIGAME_PZ.ToString());
			bool show_MINIGAME_15	= World.ActiveAction.IsPartPending(TutorialFlags.MINIGAME_15.ToString());
			
			TransformTools.SetActiveRecursively(m_Tutor.gameObject, shown);
			m_Tutor.Init(true, 2073, TutorialFlags.MINIGAME_ST2, false, OnStartTutorClick, false, Vector3.zero, Vector3.zero);
			
			
			if(!shown)
			{
				// The start dialog appears only when no mini-game tutorial part is pending.
				// Otherwise the game restarts at once.
				if(!show_MINIGAME_HO && !show_MINIGAME_PZ && !show_MINIGAME_15)
				{
					// Начать минигру
					GUIQuestStartMinigameDialogHandler cmp	= World.LoadGuiObject("GUIQuestStartMinigameDialog", PanelNames.GetDialogPanelName(), true).GetComponent<GUIQuestStartMinigameDialogHandler>();
					World.GetCurrentScreenBase().AddDialog(cmp.gameObject);
					cmp.Init(questInfo.MiniGame, QuestGameDialogCallBack);
				} else
				{
					questHandler.RestartMiniGame();
					Destroy(gameObject);
				}
			}
		}
	}
	
	void OnStartTutorClick (object sender, System.EventArgs e)
	{
		Destroy(gameObject);
		questHandler.RestartMiniGame();
	}
	
	bool OnNoGameDialogButton (object sender, EButton btn)
	{
		World.UpdateWindowState(ViewVisibilityMode.back_chat);
		
		Destroy(gameObject);
		return 	true;
	}
	
	void QuestGameDialogCallBack (System.Object sender, System.EventArgs e)
	{
		
		if(sender == null)
		{
			Destroy(gameObject);
			return;
		}
		
		if(sender is bool)
		{
			// true means the dialog was started, false means it was dismissed, and a dismiss
			// cancels the mini-game through a message.
			QuestHandler.isDismiss	= !(bool)sender;
			if(QuestHandler.isDismiss)
			{
				World.UpdateWindowState(ViewVisibilityMode.back_chat);
				
				questHandler.SendMessage("CancelMiniGame");
			}
			else
			{
				questHandler.RestartMiniGame();
				
				if(questInfo.MiniGame.miniGameType == EQuestGame.jigsaw_swap || questInfo.MiniGame.miniGameType == EQuestGame.jigsaw_shuffle)
				{
					World.PlayFx("mg_puzzle_break");
				}
			}
		}
		Destroy(gameObject);
	}
	
	
	
	void SetRewardHiLight(int value)
	{
		// The tween may repeat a value, and repeats must not move the highlight.
		if (curHiLightID == value)
		{
			return;
		}
		
		if (oldHiLightID >= 0)
		{
			SwitchLights(oldHiLightID, false);
		}
		
		// Picks one of slots 0 to 7, never the previous one, so rewards needs at least 8 entries.
		int rnd = UnityEngine.Random.Range(0, 8);
		while (rnd == oldHiLightID)
		{
			rnd = UnityEngine.Random.Range(0, 8);
		}
		
		// At 17 the real reward is also avoided, so that the final step at 18 always moves onto
		// it.
		if(value == 17)
		{
			while (rnd == hiLightedReward)
			{
				rnd = UnityEngine.Random.Range(0, 8);
			}
		}
		
		if (value == 18)
		{
			rnd = hiLightedReward;
		}
		
		SwitchLights(rnd, true);
		
		oldHiLightID = rnd;
		curHiLightID = value;
	}
	
	void SwitchLights(int id, bool hilight)
	{
		Transform rewardTransform = rewards[id];
		string iName = rewardTransform.FindChild("Icon").GetComponent<UISprite>().spriteName;
		// Every "_on" and "_of" in the icon name is removed before the current suffix is added,
		// for example "gem_of" becomes "gem_on".
		iName = iName.Replace("_on", string.Empty).Replace("_of", string.Empty);
		iName += hilight ? "_on" : "_of";
		rewardTransform.FindChild("Icon").GetComponent<UISprite>().spriteName = iName;
		rewardTransform.FindChild("SpriteSlot").GetComponent<UISprite>().spriteName = hilight ? "selector_slot_on" : "selector_slot_of";
		rewardTransform.FindChild("Label").GetComponent<UILabel>().color = hilight ? Color.black : (Color)new Color32(125, 105, 59, 255);
	}
	
	/// <summary>
	/// Fits the grid's aspect ratio inside 700x380, centred across 800 and 40 from the top. For 5x4
	/// the size is 475x380 at x=162.5, and for 3x4 it is 285x380.
	/// </summary>
	internal static Rect CalculatePuzzleRect (Vector2 size)
	{
		float w	= 700;
		float h	= 380;
		
		float tarH = h;
		float tarW = w;
		if(size.x == size.y)
		{
			tarW = tarH;
		}
		else if(size.x > size.y)
		{
			tarW = h/size.y*size.x;
			tarW = Mathf.Min(tarW, w);
			tarH = tarW/size.x*size.y;
			tarH = Mathf.Min(tarH, h);
		}
		else
		{
			tarH = w/size.x*size.y;
			tarH = Mathf.Min(tarH, h);
			tarW = tarH/size.y*size.x;
			tarW = Mathf.Min(tarW, w);
		}
		
		return new Rect(800/2 - tarW/2, 40, tarW, tarH);
	}
	
	private void SkipSelectProcces ()
	{
		Destroy(gameObject);
	}
}
