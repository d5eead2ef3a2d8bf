/*
 * Drives the stranger's quest screen. Start disables the screen's buttons, asks the server for the
 * quest list and starts the stranger animation. The list reply fills quests, shows the first one
 * and re-enables the buttons; Prev and Next move selectedQuestIndex round the list and redraw the
 * labels. OnStartClick checks the quest timer, the selection, energy and life, then sends a start
 * request. Its reply stores the chosen quest, opens the quest screen and, unless the reply carries
 * the m_008 fade message, loads the mini-game selector, whose selection callback enables the
 * buttons again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GUIJalrizo;


/// <summary>
/// Описывает содержимое экрана событий таверны
/// </summary>
public class TavernStrangerHandler : BaseScreenHandler
{

	// -------------- public --------------

    public UILabel labelName;
    public UILabel labelInfo;
    public UILabel labelReward;
    public Transform[] buttons;

	/// <summary>
	/// Index into quests; reset to 0 on each list reply and sent with StartQuestPacket.
	/// </summary>
	internal int selectedQuestIndex;
	
	internal List<QuestInfo> quests = new List<QuestInfo>();

	private SpriteAnimationClip stranger_clip;
	private SpriteAnimationClip rat_clip;
	
	private GUIJalrizo.AnimationsGUI AnimationsGUI_stranger;
    private CharacterInfo m_CI;
    public UIAnimationCollider AnimationsGUI_collider;
	
	private GUIQuestGameSelectorHandler m_GUIQuestGameSelector;
	/// <summary>
	/// Set once a quest-start reply has been handled; from then on PacketCreateQuestMethod ignores
	/// further replies.
	/// </summary>
	private bool m_LockAction = false;

	//==============================================
    //	Functions
    //==============================================

	protected override void Start()
	{
		base.Start();

		// Buttons stay disabled until the quest list reply arrives.
		SetListenersActive(false);

        m_CI = World.GetCharacter();
		
		QuestListGet();

        Init_Stranger();
        
		AnimationsGUI_collider.AnimationTarget = AnimationsGUI_stranger;

	}

	/// <summary>
    /// Запрашивает данные с сервера, вызывает обработчки данных
	/// </summary>
    private void QuestListGet()
    {
        Packet p = new TavernListPacket();

        ServerHandler.QueuePacket(p, new System.EventHandler(PacketRequestQuestListMethod));
    }

    /// <summary>
    /// обработчик данных полученых с сервера
    /// </summary>
    private void PacketRequestQuestListMethod(object sender, System.EventArgs e)
    {
        // this == null uses Unity's overloaded equality, true once the handler has been destroyed
        // while the request was pending. A null sender returns before the buttons are enabled, so
        // they stay off.
        if (this == null || sender == null)
            return;

        if (sender is ArrayList)
        {
            ArrayList a = (ArrayList)sender;

            if (a == null)
            {
                Packet p2 = new TavernListPacket();
                ServerHandler.QueuePacket(p2, new System.EventHandler(PacketRequestQuestListMethod));
                return;
            }
            else
            {
                // The old list is replaced, not merged. Each item must be a Dictionary<string,
                // object>; anything else throws InvalidCastException.
                quests.Clear();

                foreach (object obj in a)
                {
                    Dictionary<string, object> dic = (Dictionary<string, object>)obj;
                    QuestInfo q = QuestUtils.ParseQuest(dic);
                    quests.Add(q);
                }

				selectedQuestIndex = 0;
			    SetContent();
            }
        }
        // Runs for any non-null reply, including one that is not an ArrayList, in which case the
        // list is left as it was.
        SetListenersActive(true);

    }

    private void SetContent()
    {
        // An out-of-range index is reported only when the list is non-empty; an empty list just
        // leaves the labels unchanged.
        if (selectedQuestIndex >= quests.Count || selectedQuestIndex < 0)
        {
            if (quests.Count > 0)
            {
                if (World.UseDebugLog)
                    Debug.LogError("Error: SetContent  " + selectedQuestIndex + " " + quests.Count);

                ErrorReportException.SentFormattedMSG("Error: SetContent  " + selectedQuestIndex + " " + quests.Count,
                    "Method: SetContent");
            }

            return;
        }
        
        QuestInfo qi = quests[selectedQuestIndex];
        labelName.text  = qi.Name;
        labelInfo.text  = qi.Description;
        labelReward.text = qi.GetInfo();

        // The labels' parent must hold a UITable; repositionNow asks it to reposition its
        // children.
        labelName.transform.parent.GetComponent<UITable>().repositionNow = true;
    }
	
	private void OnPrevClick()
	{
		// Wraps around: with 3 quests, Prev from 0 goes to 2 and Next from 2 goes to 0. With no
		// quests Prev leaves -1, which SetContent ignores.
		if(--selectedQuestIndex < 0)
			selectedQuestIndex = quests.Count - 1;
		     SetContent();
	}
	
	private void OnNextClick()
	{
		if(++selectedQuestIndex >= quests.Count)
			selectedQuestIndex = 0;
		     SetContent();
	}

	private void OnStartClick()
	{
		// Mini-game state is cleared before any check, so it is cleared even when the click is
		// refused.
		GUIQusetGameBase.ClearMiniGameStates();

		// CheckTimer is called with false; a false result ends the click with nothing sent.
		if (!World.Instance.TimerService.CheckTimer(ETimer.quest_timer, false))
			return;

		if (selectedQuestIndex < 0 || selectedQuestIndex >= quests.Count || quests[selectedQuestIndex] == null)
		{
			ErrorReportException.SentFormattedMSG("StartClick: m_SelectedQuest =" + selectedQuestIndex + " " + quests.Count, 
				                     StackTraceUtility.ExtractStackTrace());

			return;
		}

		// EnergyCost is the quest's energy; dialog 35 is shown when the hero has less.
		if(quests[selectedQuestIndex].EnergyCost > m_CI.GetEnergy())
		{
			DialogManager.ShowDialogWindowNGUI(35);
			return;
		}

		// Same life test as the tavern screen: an inactive character below 3 percent of
		// GetItemChance gets dialog 126.
		if (!m_CI.IsActive() && (float)m_CI.GetLife() / (float)m_CI.GetItemChance() * 100f < 3f)
		{
			DialogManager.ShowDialogWindowNGUI(126);
			return;
		}

		StartQuest();

		// Buttons are turned off after the request is queued; WMActionDone turns them back on.
		SetListenersActive(false);
    }

	private void StartQuest()
	{
		// Sends only while the quest timer has time left; the server gets the index, not the quest
		// itself.
		if(World.Instance.TimerService.IsTimeLeft(ETimer.quest_timer))
		{
			QuestHandler.canPlayMiniGame = true;

			Packet p;
			
			p = new StartQuestPacket(selectedQuestIndex);
			
			if ( World.UseDebugLog )
				Debug.LogWarning("m_SelectedQuest = " + selectedQuestIndex );
			
			ServerHandler.QueuePacket(p, new System.EventHandler(PacketCreateQuestMethod));
		}
	}

	private void PacketCreateQuestMethod(object sender, System.EventArgs e)
	{
		if (this == null)
			return;

        // Replies after the first handled one are dropped.
        if (m_LockAction)
            return;
		
		// The quest is read by index, so quests must not change between the start request and this
		// reply.
		World.CurrentQuest = quests[selectedQuestIndex];
		
		World.ShowScreen(EScreenID.quest);

		if (sender != null && sender is Dictionary<string, object>)
		{
			Dictionary<string, object> dic = (Dictionary<string, object>)sender;
			
			if (dic.ContainsKey("fade_message"))
			{
				string imageName = JsonUtils.Parse<string>((Dictionary<string, object>)dic["fade_message"], "image", string.Empty);
				
				// For an m_008 fade message the handler locks and stops after opening the quest
				// screen, with no mini-game selector.
				if (imageName == "m_008")
				{
                    m_LockAction = true;
					return;
				}
			}
		}

		// The timer is checked again at reply time; with no time left the quest screen stays open,
		// no selector loads and m_LockAction stays false.
		if(World.Instance.TimerService.IsTimeLeft(ETimer.quest_timer))
		{
			World.SetTransitionVisible(true);


			QuestHandler.canPlayMiniGame = true;


            GUIQuestGameSelectorHandler questGameSelector = World.LoadGuiObject("GUIQuestGameSelector", 
				PanelNames.GetPopUpHolder(), false).GetComponent<GUIQuestGameSelectorHandler>();

			questGameSelector.selectionHandler = new System.EventHandler(WMActionDone);
			questGameSelector.questInfo = quests[selectedQuestIndex];
			questGameSelector.selectedQuestIndex = selectedQuestIndex;
			
			// Local z -5 inside the pop-up holder.
			questGameSelector.transform.localPosition = new Vector3(0f, 0f, -5f);

			// When the current screen has a game object, its QuestHandler gets the selector's
			// transform as secondaryMiniGameRoot; if that object has no QuestHandler the next line
			// throws NullReferenceException.
			if(World.GetCurrentScreenBase().GetScreenGameObject() != null)
			{
				questGameSelector.questHandler = World.GetCurrentScreenBase().GetScreenGameObject().GetComponent<QuestHandler>();
				questGameSelector.questHandler.secondaryMiniGameRoot = questGameSelector.transform;
			}

            m_LockAction = true;
		}
	}
	
	private void WMActionDone(object sender, System.EventArgs e)
	{
		if (this == null)
			return;

		SetListenersActive(true);
	}
	
    private void SetListenersActive(bool isEnable)
    {
        // Every listed button must carry UIButtonColored; IsEnable is set on each.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<UIButtonColored>().IsEnable = isEnable;
        }

    }
    
    private void Init_Stranger()
	{
		string animation_file_name = "tavern_stranger_clip";
		
		if(World.Instance.activeHoliday != null && World.Instance.activeHoliday.name.ToLower() == "newyear")
			animation_file_name = "tavern_stranger_ny_clip";

		stranger_clip = SpriteAnimationUtility.LoadClipFromFile(animation_file_name);
        
        if(stranger_clip == null)
            return;

        AnimationsGUI_stranger = new GUIJalrizo.AnimationsGUI(this.transform);
		
		AnimationsGUI_stranger.Rect = new Rect(0, 0, 100, 100);

        if(stranger_clip.atlas == null)
        {
            stranger_clip.Loaded = new System.EventHandler(stranger_clip_OnLoaded);
        }
        else
        {
            stranger_clip_OnLoaded(null, null);
        }
    }

    private void stranger_clip_OnLoaded(object sender, System.EventArgs e)
    {
        // create scenario for animation
        SpriteAnimationScenario s1 = new SpriteAnimationScenario(stranger_clip);

        // repeat is 3 or 4; each round is idle looped 1 or 2 times, then rat, then ale, and the
        // last ale jumps to idle_b.
        int repeat = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep step, lastStep = null;
        
        step = s1.AddStep("idle", "idle_b", ESpriteAnimationScenarioAction.Play);
        s1.CurrentStep = step;

        for (int i = 0; i < repeat; i++)
        {
            s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(1, 3));
            s1.AddStep("rat", "rat", ESpriteAnimationScenarioAction.Play);
            lastStep = s1.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play);
        }
        lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        lastStep.nextStepName = "idle_b";

        stranger_clip.scenario = s1;
		// Bound to the press (clickEventDown), not the release: pressing the stranger jumps the
		// scenario to its rat step.
		AnimationsGUI_stranger.clickEventDown = new System.EventHandler(AnimationsGUI_stranger_clickEventUp);
        AnimationsGUI_stranger.Visible = true;
        AnimationsGUI_stranger.SpriteClip = stranger_clip;
        AnimationsGUI_stranger.Init(this.transform, new System.EventHandler(AnimationsGUI_stranger_loaded));
    }

	private void AnimationsGUI_stranger_clickEventUp(object sender, System.EventArgs e)
	{
		AnimationsGUI_stranger.SpriteClip.scenario.JampToStep("rat");
	}

	private void AnimationsGUI_stranger_loaded(object sender, System.EventArgs e)
	{
		AnimationsGUI_stranger.Start(0);
	}

	private void OnDestroy()
	{
		if (m_GUIQuestGameSelector != null)
			Destroy(m_GUIQuestGameSelector.gameObject);

		Camera.mainCamera.SendMessage("ResetCamera2D");

		if(AnimationsGUI_stranger != null)
			AnimationsGUI_stranger.Delete();

        // delete all unneeded textures
        SpriteAnimationUtility.DeleteAllClips();
	}
}
