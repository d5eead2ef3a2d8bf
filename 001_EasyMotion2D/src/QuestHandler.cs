/*
 * Runs the screen shown while a quest timer counts down. It shows the quest name and location
 * background, a progress bar and a skip price in shrooms that is refreshed every second. Awake
 * takes the current quest's mini-game and, once the background texture loads, resumes a saved game
 * unless mini-games are currently playable. The cancel and skip buttons send server packets. A
 * successful skip opens the battlefield screen with the returned fight log. The static flags are
 * shared with other screens and are reset when this screen is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestHandler : BaseScreenHandler
{
    public UILabel labelName;    
    public UILabel labelCost;
    public UIProgressBarColored progressBar;
    public Transform[] buttons;    
    public UITexture bgTexture;
    
    public static bool isActive = false;
    public static bool canPlayMiniGame;
    public static bool isDismiss;

    private void Awake()
    {
        if (m_Tutor != null)
        {
            TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
        }
        if (World.CurrentQuest != null)
        {
            miniGame = World.CurrentQuest.MiniGame;
        }

        isActive = true;
        labelName.text = World.CurrentQuest.Name;
        // The load handler is attached before TextureName is set so it sees the load. isDismiss
        // suppresses it for this one Awake, because it is cleared below.
        if(!isDismiss)
            bgTexture.m_EventTextureLoad += SpawnMiniGaneButton;
        bgTexture.TextureName = "quest_location" + World.CurrentQuest.Location.ToString();
        total_duration_timer = progressBar.MaxValue = (int)World.Instance.TimerService.GetDuration(ETimer.quest_timer);
        labelCost.text = ComputeShroomsPrice();
        isDismiss = false;
    }

    int _skipCost = 0;
    int total_duration_timer = 1;
    float costRefreshTimer = 1f;
    
    protected override void Start()
    {
        base.Start();        
    }

    /// <summary>
    /// Price = round(time left × skip_price ÷ total duration), with a minimum of 1. For example,
    /// 300 s left of 600 at skip_price 10 costs 5. A non-positive total is raised to 1 so the
    /// division never divides by zero.
    /// </summary>
    private string ComputeShroomsPrice()
    {
        if (total_duration_timer <= 0)
            total_duration_timer = 1;
        _skipCost = Mathf.RoundToInt(World.Instance.TimerService.GetTimeLeft(ETimer.quest_timer) * World.CurrentQuest.skip_price / total_duration_timer);
        if (_skipCost <= 0) _skipCost = 1;
        return Locale.GetText(826).Replace("&value", "[dc66c2]" + _skipCost + " [i:i_shroo]");
    }

    void SpawnMiniGaneButton(object sender, EventArgs e)
    {
        // The Unity null check guards against the texture loading after this screen has been
        // destroyed.
        if (this == null)
            return;
        // When new mini-games are not playable, a saved game is restored instead (restart = true),
        // subject to the checks in QuestMiniGame.Start.
        if (canPlayMiniGame == false)
        {
            if (miniGame != null)
            {
                miniGame.Start(this, true);
            }
        }
        bgTexture.m_EventTextureLoad -= SpawnMiniGaneButton;
    }

    internal void RestartMiniGame()
    {
        if (canPlayMiniGame == true)
        {
            if (miniGame != null)
            {
                miniGame.Start(this, false);
            }
        }
    }

    void Update()
    {
        float time_left = World.Instance.TimerService.GetTimeLeft(ETimer.quest_timer);
        // The bar is left at its last value once the timer reaches zero.
        if (time_left > 0f)
        {
            progressBar.sliderValue = time_left / World.Instance.TimerService.GetDuration(ETimer.quest_timer);
            progressBar.CustomText = World.Instance.TimerService.GetTimerText(ETimer.quest_timer);
        }
        costRefreshTimer -= Time.deltaTime;
        if (costRefreshTimer <= 0f)
        {
            costRefreshTimer = 1f;
            labelCost.text = ComputeShroomsPrice();
        }
    }

    void CancelMiniGame()
    {
        if (miniGameRoot != null)
        {
            Destroy(miniGameRoot.gameObject);
        }
        SetActiveWnd(true);
    }

    public void SetActiveWnd(bool active)
    {
        if (active)
        {
            // Reopening the window shows the first-quest tutorial while that tutorial part is
            // still pending.
            if (World.ActiveAction.IsPartPending(TutorialFlags.FIRST_TIME_QUEST.ToString()))
            {
                TransformTools.SetActiveRecursively(m_Tutor.gameObject, true);
                m_Tutor.Init(true, 2084, TutorialFlags.FIRST_TIME_QUEST, false, FirstTimeQuestClikOkTutorClick, false, Vector3.zero, Vector3.zero);
            }
        }        
        TransformTools.SetActiveRecursively(window.gameObject, active);
    }

    private void FirstTimeQuestClikOkTutorClick(object sender, System.EventArgs e)
    {
        TransformTools.SetActiveRecursively(m_Tutor.gameObject, false);
    }

    void OnCancelClick()
    {
        DialogManager.ShowDialogWindowNGUI(DialogWindowType.DialogTwoButtons, AcceptCancelBattle);
    }

    bool AcceptCancelBattle(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet _packet = new CancelQuestPacket();
            ServerHandler.QueuePacket(_packet, EndCancelFight);
        }
        return true;        
    }

    void EndCancelFight(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // The stranger screen is dropped from the history first, so going back skips over it.
        World.RemoveScreenFromHistory(EScreenID.suspicious_stranger);
        World.GoBackScreen();
    }

    void CanPlayMiniGames(bool isEnable)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].GetComponent<UIButtonColored>().IsEnable = isEnable;
        }
    }

    void OnSkipClick()
    {
        if (World.GetCharacter().GetShrooms() < _skipCost)
        {
            DialogManager.ShowDialogWindowNGUI(DialogWindowType.NotEnoughShrooms);
        }
        else
        {
            // The mini-game buttons stay disabled until the server reply comes back. The sender of
            // that reply is the response table.
            CanPlayMiniGames(false);
            Packet _packet = new SkipQuestPacket();
            ServerHandler.QueuePacket(_packet, EndSkipFight);
        }
    }

    void EndSkipFight(object sender, System.EventArgs e)
    {
        if ((this != null) && (sender != null))
        {            
            CanPlayMiniGames(true);
            Dictionary<string, object> _dic = (Dictionary<string, object>)sender;

            // Only a reply carrying a fight log id counts as a completed paid skip. It then opens
            // the battlefield screen and has it process that log.
            if (_dic.ContainsKey("skip_fight_log_id"))
            {
                GoogleAnalytics.instance.TrackEvent("Shrooms", "Pay", "SkipQuest", _skipCost);                
                World.ShowScreen(EScreenID.battlefield_quest);
                ((BattlefieldQuestScreen)World.GetCurrentScreenBase()).ProccessFightResultQuest((int)_dic["skip_fight_log_id"]);
            }
        }
    }

    void OnDestroy()
    {
        // Clears the shared flags so the next quest screen starts fresh, and removes any mini-game
        // panels still open.
        isActive = false;
        canPlayMiniGame = false;

        if (miniGameRoot != null)
        {
            Destroy(miniGameRoot.gameObject);
        }
        if (secondaryMiniGameRoot != null)
        {
            Destroy(secondaryMiniGameRoot.gameObject);
        }
    }

    internal Transform miniGameRoot;
    public Transform window;

    internal QuestMiniGame miniGame;
    internal Transform secondaryMiniGameRoot;
    [SerializeField]
    private TutorPaneMinigame m_Tutor;
}
