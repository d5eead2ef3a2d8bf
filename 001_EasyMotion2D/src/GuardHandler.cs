/*
 * Runs the screen where the player picks how many hours to guard and starts guarding. Start locks
 * the world, asks the server for guarding data and builds the clerk animation;
 * OnLastExtraHourPrice stores the reply, refreshes the cost text and lifts the lock. The slider
 * sets the static hour count that UpdateText prices, and the start button sends it once the guard
 * timer has expired. Update asks for the data again every hour and calls ShowScreen for the
 * guarding screen whenever the guard timer has time left.
 */
using System.Collections.Generic;
using GUIJalrizo;
using UnityEngine;

public class GuardHandler : BaseScreenHandler
{
    private float _lastTimeUpdate = 0;

    public UISlider guardSlider;
    public UILabel labelCost;
    /// <summary>
    /// Static, so its value is shared and readable through GetCurrentHoursCount; Start resets it to
    /// 1 and the slider keeps it in 1..8.
    /// </summary>
    public static int _curHours = 1;
    public static int money2_cost_renew = 0;

    SpriteAnimationClip _clipMage;
    GUIJalrizo.AnimationsGUI _animMage;

	public UIAnimationCollider AnimationsGUI_collider;

    public UIButtonColored buttonGuard;

    int m_LastExtraHourPrice = 1;

    int m_RestorePriceMax = 8;
    int m_GuardTimeWorked;
    int m_GuardTimeLeft;
    int m_WorkedFullHours;

    public static int GetCurrentHoursCount() { return _curHours; }

    // Use this for initialization
    protected override void Start()
    {
        // OnLastExtraHourPrice removes this lock when the reply arrives while this screen still
        // exists.
        World.AddLock("LOCK_WAIT_RESPONSE");
        ServerHandler.QueuePacket(new PacketGuardingIndex(), OnLastExtraHourPrice);

        base.Start();

        guardSlider.NumberOfSteps = 8;
        guardSlider.currentStep = 0;
        _curHours = 1;

        CreatelAnimationMage();

		AnimationsGUI_collider.AnimationTarget = _animMage;
    }

    void OnLastExtraHourPrice(object sender, System.EventArgs e)
    {
        // Resetting the counter restarts Update's hourly refresh from this reply. A destroyed
        // component compares equal to null in Unity, so a reply after the screen closed is
        // ignored.
        _lastTimeUpdate = 0;
        if (this == null)
            return;

        if (sender != null && sender is Dictionary<string, object>)
        {
            Dictionary<string, object> data = (Dictionary<string, object>)sender;

            // All keys are read from the same top-level dictionary, and only when
            // "extra_hour_price" is present. The casts unbox, so each value must be a boxed int;
            // missing keys become 0, except that a missing "price" leaves the old price.
            if (data.ContainsKey("extra_hour_price"))
            {
                Dictionary<string, object> res = data;

                if (res.ContainsKey("price"))
                {
                    Dictionary<string, object> res2 = res;

                    if (res2.ContainsKey("money2"))
                    {
                        m_LastExtraHourPrice = (int)res2["money2"];
                    }
                    else
                        m_LastExtraHourPrice = 0;
                }

                if (res.ContainsKey("guard_time_worked"))
                    m_GuardTimeWorked = (int)res["guard_time_worked"];
                else
                    m_GuardTimeWorked = 0;

                if (res.ContainsKey("worked_full_hours"))
                    m_WorkedFullHours = (int)res["worked_full_hours"];
                else
                    m_WorkedFullHours = 0;

                if (res.ContainsKey("guard_max_time"))
                    m_RestorePriceMax = (int)res["guard_max_time"];
                else
                    m_RestorePriceMax = 0;

                if (res.ContainsKey("guard_time_left"))
                    m_GuardTimeLeft = (int)res["guard_time_left"];
                else
                    m_GuardTimeLeft = 0;
            }
        }

        UpdateText();

        World.RemoveLock("LOCK_WAIT_RESPONSE");
    }

    void OnSliderChange(UISlider sender)
    {
        // Step 0 maps to 1 hour, so eight steps give 1 to 8 hours.
        _curHours = sender.currentStep + 1;

        UpdateText();
    }

    void UpdateText()
    {
        GuardRewardPrice _bldData = (GuardRewardPrice)PriceRegistry.GetPrice(GameConfigKey.guard_reward_per_unit);

        string _gold = "0-" + _curHours.ToString() + " [i:i_exper]";
        string _cost = Locale.GetText(667);

        string restoreCostString = string.Empty;
        // A restore cost is shown only when the time left differs from the maximum and the chosen
        // hours exceed it: 5 hours with 2 left at price 3 cost 3 * 3 = 9.
        if (m_GuardTimeLeft != m_RestorePriceMax)
        {
            int costRestoreHours = _curHours - m_GuardTimeLeft;
            if (costRestoreHours > 0)
            {
                restoreCostString = Locale.GetText(2200);
                restoreCostString = restoreCostString.Replace("&guard_time_worked", m_GuardTimeWorked.ToString() ).Replace("&cost", (m_LastExtraHourPrice * costRestoreHours).ToString());
                restoreCostString = restoreCostString.Replace("&worked_full_hours", m_WorkedFullHours.ToString() );
            }
        }

        // The gold cost is hours times the registry's per-unit cost, e.g. 4 hours at 25 give 100.
        labelCost.text = Locale.GetText(666) + "\n [F4C340]" + _curHours.ToString() + "[-] " + _cost + " [F4C340]" + (_curHours * _bldData.cost).ToString() + "[-] [i:i_gold] " + _gold + restoreCostString;
    }

    void OnGoGuardingClick()
    {
        // Nothing is sent while the guard timer still runs; the button stays disabled until
        // OnGuardingStartResponse enables it again.
        if (World.Instance.TimerService.Expired(ETimer.guard_timer))
        {
            buttonGuard.IsEnable = false;
            GuardStartPacket _packet = new GuardStartPacket(_curHours);
            ServerHandler.QueuePacket(_packet, OnGuardingStartResponse);
        }
    }

    void OnGuardingStartResponse(object sender, System.EventArgs e)
    {
        if (this == null)
            return;


        buttonGuard.IsEnable = true;
        money2_cost_renew = 0;
    }

    void OnClickMage(object sender, System.EventArgs e)
    {
        if (_animMage.SpriteClip.scenario._currentStep.name != "look")
            _animMage.SpriteClip.scenario.JampToStep("look");
    }

    void CreatelAnimationMage()
    {
        _animMage = new AnimationsGUI(transform);
        _animMage.Rect = new Rect(0, 0, 100, 100);
        _animMage.clickEventDown = OnClickMage;

        _clipMage = SpriteAnimationUtility.LoadClipFromFile("guarding_clerk_clip");

        if (_clipMage == null)
            return;


        // If the atlas isn't loaded yet, building waits for the clip's Loaded callback; otherwise
        // it happens at once.
        if (_clipMage.atlas == null)
            _clipMage.Loaded = OnClipMageLoaded;
        else
            OnClipMageLoaded(null, null);
    }

    void OnClipMageLoaded(object sender, System.EventArgs e)
    {
        if (this == null)
            return;

        SpriteAnimationScenario _scenario = new SpriteAnimationScenario(_clipMage);

        // Random.Range with ints excludes the maximum, so the mage writes 3 or 4 times, each write
        // looping 5 to 9 times.
        int _countWriteCoupes = Random.Range(3, 5);
        SpriteAnimationScenarioStep _firstStep;

        SpriteAnimationScenarioStep _lastStep = null;
        _firstStep = _scenario.AddStep("idle_blink", "idle_blink", ESpriteAnimationScenarioAction.Play);
        _scenario.CurrentStep = _firstStep;

        _scenario.AddStep("look", "look", ESpriteAnimationScenarioAction.Play);

        for (int i = 0; i < _countWriteCoupes; i++) {
            _scenario.AddStep("begin_write", "begin_write", ESpriteAnimationScenarioAction.Play);
            _scenario.AddStep("write", "write", ESpriteAnimationScenarioAction.LoopCount, Random.Range(5, 10));
            _lastStep = _scenario.AddStep("end_write", "end_write", ESpriteAnimationScenarioAction.Play);
        }
        // The final end_write plays and then jumps back to idle_blink, so the scenario cycles.
        _lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        _lastStep.nextStepName = "idle_blink";
        _clipMage.scenario = _scenario;

        _animMage.Visible = true;
        _animMage.SpriteClip = _clipMage;
        _animMage.Init(transform, OnAnimationMageReady);

    }

    void OnAnimationMageReady(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        _animMage.Start(0);
    }

    void OnDestroy()
    {
        if (_animMage != null)
        {
            _animMage.Delete();
            _clipMage = null;
            _animMage = null;
        }

        Camera.mainCamera.SendMessage("ResetCamera2D");

        SpriteAnimationUtility.UnloadUnusedAtlases();
    }

    void Update()
    {
        _lastTimeUpdate += Time.deltaTime;

        // After 3600 seconds since the last reply or refresh, the data is requested again.
        if (_lastTimeUpdate > 3600)
        {
            _lastTimeUpdate = 0;
            ServerHandler.QueuePacket(new PacketGuardingIndex(), OnLastExtraHourPrice);
        }

        float timeToExpired = World.Instance.TimerService.GetSecondsLeft(ETimer.guard_timer);

        // Any time left on the guard timer switches to the guarding screen.
        if (timeToExpired > 0)
        {
            World.ShowScreen(EScreenID.guarding);
        }
    }
}
