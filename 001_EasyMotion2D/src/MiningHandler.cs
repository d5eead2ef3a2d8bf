/*
 * Runs a timed mining screen. Start sizes the progress bar from the shroom cave timer's duration
 * and builds a miner and a shroom sprite animation. Each animation loads its clip, then builds a
 * random looping scenario, possibly later through the clip's Loaded callback. Update mirrors the
 * timer on the bar each frame and leaves the screen at zero. Cancelling asks for confirmation and
 * queues a cancel packet. OnDestroy releases the animations and dialog and resets camera and
 * sprite state.
 */
using System;
using GUIJalrizo;
using UnityEngine;

public class MiningHandler : BaseScreenHandler
{
    [SerializeField] private UIProgressBarColored m_Progress;
    private SpriteAnimationClip m_ShroomClip;
    private SpriteAnimationClip m_MinerClip;
    private AnimationsGUI m_MinerAnimation;
    private AnimationsGUI m_ShroomAnimation;
    private GameObject m_Dialog;
    private void Awake()
    {
    }
    private void OnDestroy()
    {
        Camera.mainCamera.SendMessage("ResetCamera2D");

        // Either animation is null until Start creates it, so each is checked before Delete.
        if(m_MinerAnimation != null)
        {
            m_MinerAnimation.Delete();
        }
        if (m_ShroomAnimation != null)
        {
            m_ShroomAnimation.Delete();
        }
        SpriteAnimationUtility.ResetSpriteState();
        Destroy(m_Dialog);
    }
    protected override void Start()
    {
        base.Start();
        // The timer's full duration becomes the bar maximum; the int cast truncates, so 90.7 gives
        // 90.
        float maxTime = World.Instance.TimerService.GetDuration(ETimer.shrooms_cave_timer);
        m_Progress.SetMaxValue((int)maxTime);
        CreateMinerAnimation();
        CreateShroomAnimation();
    }
    private void CreateMinerAnimation()
    {
        m_MinerAnimation = new AnimationsGUI(transform);
        m_MinerAnimation.Rect = new Rect(0, 0, 100, 100);
        m_MinerClip = SpriteAnimationUtility.LoadClipFromFile("mining_miner_clip");
        // Without a clip the AnimationsGUI never gets a clip or Init call, so it never starts.
        if (m_MinerClip == null)
            return;
        // Спрайты должны обязательно быть загружены при вызове LoadClipFromFile или потребуется установить событие Loaded для вызова Start после загрузки
        if (m_MinerClip.atlas == null)
            m_MinerClip.Loaded = OnMinerClipLoaded;
        else
            OnMinerClipLoaded(null, null);
    }
    /// <summary>
    /// Reached directly with null arguments or later from the Loaded event; it reads m_MinerClip,
    /// not sender, so both paths behave alike. Random.Range on ints excludes the upper bound: the
    /// opening idle step loops 2 to 4 times, followed by 1 to 4 cycles of idle2, begin_work, work
    /// (1 to 4 loops) and end_work_rest.
    /// </summary>
    private void OnMinerClipLoaded(object sender, EventArgs e)
    {
        SpriteAnimationScenario scenario = new SpriteAnimationScenario(m_MinerClip);
        int cycles = UnityEngine.Random.Range(1, 5);
        SpriteAnimationScenarioStep step = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(2, 5));
        scenario.CurrentStep = step;
        for (int i = 0; i < cycles; i++)
        {
            scenario.AddStep("idle", "idle2", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(2, 5));
            scenario.AddStep("begin_work", "begin_work", ESpriteAnimationScenarioAction.Play);
            scenario.AddStep("work", "work", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(1, 5));
            step = scenario.AddStep("end_work_rest", "end_work_rest", ESpriteAnimationScenarioAction.Play);
        }
        // Since cycles is at least 1, step is the last end_work_rest added; it becomes PlayAndJamp
        // with next step name idle. With cycles 2: idle, two work cycles, then the jump.
        step.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        step.nextStepName = "idle";
        m_MinerClip.scenario = scenario;
        if (m_MinerAnimation != null)
        {
            m_MinerAnimation.Visible = true;
            m_MinerAnimation.SpriteClip = m_MinerClip;
            // Playback starts from 0 only when Init calls back OnMinerAnimationReady.
            m_MinerAnimation.Init(transform, OnMinerAnimationReady);
        }
    }
    private void OnMinerAnimationReady(object sender, EventArgs e)
    {
        m_MinerAnimation.Start(0);
    }
    private void CreateShroomAnimation()
    {
        m_ShroomAnimation = new AnimationsGUI(transform);
        m_ShroomAnimation.Rect = new Rect(0, 0, 100, 100);
        m_ShroomClip = SpriteAnimationUtility.LoadClipFromFile("mining_shroom_clip");
        if (m_ShroomClip == null)
            return;
        // Спрайты должны обязательно быть загружены при вызове LoadClipFromFile или потребуется установить событие Loaded для вызова Start после загрузки
        if (m_ShroomClip.atlas == null)
            m_ShroomClip.Loaded = OnShroomClipLoaded;
        else
            OnShroomClipLoaded(null, null);
    }
    /// <summary>
    /// Same pattern as the miner: an opening small_glow step plays clip small_glow_begin 1 to 2
    /// times, then 3 to 4 cycles of large_glow once and small_glow looped 2 to 4 times.
    /// </summary>
    private void OnShroomClipLoaded(object sender, EventArgs e)
    {
        SpriteAnimationScenario scenario = new SpriteAnimationScenario(m_ShroomClip);
        int cycles = UnityEngine.Random.Range(3, 5);
        SpriteAnimationScenarioStep step = scenario.AddStep("small_glow", "small_glow_begin", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(1, 3));
        scenario.CurrentStep = step;
        for (int i = 0; i < cycles; i++)
        {
            scenario.AddStep("large_glow", "large_glow", ESpriteAnimationScenarioAction.Play);
            step = scenario.AddStep("small_glow", "small_glow", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(2, 5));
        }
        // The loop runs at least three times, so step is the last small_glow step, turned into
        // PlayAndJamp toward small_glow_begin.
        step.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        step.nextStepName = "small_glow_begin";
        m_ShroomClip.scenario = scenario;
        if (m_ShroomAnimation != null)
        {
            m_ShroomAnimation.Visible = true;
            m_ShroomAnimation.SpriteClip = m_ShroomClip;
            m_ShroomAnimation.Init(transform, OnShroomAnimationReady);
        }
    }
    private void OnShroomAnimationReady(object sender, EventArgs e)
    {
        m_ShroomAnimation.Start(0);
    }
    #region Handler
    private void OnCancelClick()
    {
        // The returned dialog object is kept so OnDestroy can destroy it.
        m_Dialog = DialogManager.ShowDialogWindowNGUI(27, new ButtonResultHandler(OnClickDlgBtn));
    }
    #endregion Handler
    internal void Init()
    {
    }
    private bool OnClickDlgBtn(object sender, EButton e)
    {
        // Every button returns true; only Yes queues the cancel packet, with OnCancelResult as the
        // reply callback.
        if (e == EButton.Yes)
        {
            var packet = new CancelShroomsCavePacket(true);
            ServerHandler.QueuePacket(packet, OnCancelResult);
        }

        return true;
    }
    private void OnCancelResult(object sender, EventArgs e)
    {
        // Unity's overloaded equality makes a destroyed handler equal null, so a reply arriving
        // after the screen is gone is ignored.
        if(this == null)
        {
            return;
        }
        World.GoBackScreen();
    }
    private void Update()
    {
        float timeLeft = World.Instance.TimerService.GetTimerValue(ETimer.shrooms_cave_timer);
        m_Progress.SetValue((int)timeLeft);
        m_Progress.CustomText = World.Instance.TimerService.GetTimerText(ETimer.shrooms_cave_timer);
        // Any remaining value at or below zero, such as -0.3, sends the player back.
        if(timeLeft == 0 || timeLeft < 0)
        {
            World.GoBackScreen();
        }
    }
}
