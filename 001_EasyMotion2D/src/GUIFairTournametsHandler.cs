/*
 * Shows the fair tournaments entrance. A boy animation opens the archery tournament, and while the
 * weekly tournament counts as open, a girl animation opens the weekly tournament. The
 * isOpenedWeeklyTournaments flag records which layout is shown: false while the girl is present
 * and the timer panel hidden, true while the timer panel is shown and the girl deleted. Update
 * compares IsOpenedWeeklyMT with the flag each frame and switches layouts only on a change.
 * OnDestroy unhooks pending Loaded handlers and deletes both animations.
 */
using System;
using UnityEngine;
using GUIJalrizo;

public class GUIFairTournametsHandler : BaseScreenHandler
{
    private SpriteAnimationClip GirlClip;
    private SpriteAnimationClip BoyClip;

    private AnimationsGUI GirlAnimation;
    private AnimationsGUI BoyAnimation;

    public UIAnimationCollider AnimationsGUI_girl_collider;
    public UIAnimationCollider AnimationsGUI_boy_collider;

    public Transform timerPanel;
    public UILabel timerText;
    public UILabel timerLabel;

    private bool isOpenedWeeklyTournaments;

    public Transform tooltipWeekly;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        BoyInit();

        AnimationsGUI_boy_collider.AnimationTarget = BoyAnimation;

        // IsOpenedWeeklyMT returns true as written, so Start always takes this branch, and Update
        // then finds nothing to switch.
        if (IsOpenedWeeklyMT())
        {
            isOpenedWeeklyTournaments = false;

            TransformTools.SetActiveRecursively(timerPanel.gameObject, false);

            WeeklyMTInit();

            AnimationsGUI_girl_collider.AnimationTarget = GirlAnimation;
        }
        else
        {
            isOpenedWeeklyTournaments = true;
        }

    }


    private void Update()
    {
        // The layout switch runs once on the change to closed; after that, only the timer label is
        // refreshed each frame.
        if (!IsOpenedWeeklyMT())
        {
            if (!isOpenedWeeklyTournaments)
            {
                isOpenedWeeklyTournaments = true;

                TransformTools.SetActiveRecursively(timerPanel.gameObject, true);

                // Only the animation is deleted; GirlClip keeps its reference until the next
                // WeeklyMTInit replaces it.
                if (GirlAnimation != null)
                    GirlAnimation.Delete();
            }

            // GetWeeklyTimer returns the fixed text "00:00" as written.
            timerLabel.text = GetWeeklyTimer();
        }
        else
        {
            if (isOpenedWeeklyTournaments)
            {
                isOpenedWeeklyTournaments = false;

                TransformTools.SetActiveRecursively(timerPanel.gameObject, false);

                // Reopening builds a new girl AnimationsGUI and reloads the clip, so the collider
                // is repointed at the new object afterward.
                WeeklyMTInit();

                AnimationsGUI_girl_collider.AnimationTarget = GirlAnimation;
            }
        }
    }


    #region is opened

    private bool IsOpenedWeeklyMT()
    {
        return true;
    }

    string GetWeeklyTimer()
    {
        return "00:00";
    }

    #endregion



    // weekly mt
    private void GoWeelyMTClick(object sender, System.EventArgs e)
    {
        // The boy's click goes straight to tournament_archery without an unlock check.
        OnGoTournamentsClick();
    }

    private void OnGoTournamentsClick()
    {
        World.ShowScreenWithData(EScreenID.tournament_archery, new ScreenSaveData());
    }


    private void WeeklyMTClick(object sender, System.EventArgs e)
    {
        OnGoWeeklyTournamentsClick();
    }


    private void OnGoWeeklyTournamentsClick()
    {
        World.ShowScreenWithData(EScreenID.tournament_weekly, new ScreenSaveData());
    }



    #region boy

    /// <summary>
    /// Each call replaces GirlAnimation and GirlClip with new objects. If the clip file yields
    /// null, the new animation stays unconfigured and unclickable.
    /// </summary>
    private void WeeklyMTInit()
    {
        GirlAnimation = new AnimationsGUI(transform);
        GirlAnimation.Rect = new Rect(0, 0, 100, 100);

        GirlClip = SpriteAnimationUtility.LoadClipFromFile("fair_girl_clip");
        if (GirlClip == null)
            return;

        if (GirlClip.atlas == null)
            GirlClip.Loaded += GirlClip_Loaded;
        else
            GirlClip_Loaded(null, null);
    }


    private void GirlClip_Loaded(object sender, System.EventArgs e)
    {
        SpriteAnimationScenario scenario = new SpriteAnimationScenario(GirlClip);

        // count is 3 or 4; with 4 the scenario gets 1 + 4×3 = 13 steps, and the last oppa step
        // jumps to "idle".
        int count = UnityEngine.Random.Range(3, 5);

        var start = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        scenario.CurrentStep = start;

        SpriteAnimationScenarioStep sesonds_finish = null;
        for (int i = 0; i < count; i++)
        {
            scenario.AddStep("wellcome", "wellcome", ESpriteAnimationScenarioAction.Play);
            scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, 2);
            sesonds_finish = scenario.AddStep("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
        }
        sesonds_finish.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        sesonds_finish.nextStepName = "idle";

        GirlClip.scenario = scenario;

        GirlAnimation.HiLight = true;

        // Clicking the girl opens tournament_weekly.
        GirlAnimation.clickEventUp += WeeklyMTClick;

        GirlAnimation.Visible = true;
        GirlAnimation.SpriteClip = GirlClip;
        GirlAnimation.Init(transform, GirlAnimation_Loaded);
    }

    private void GirlAnimation_Loaded(object sender, System.EventArgs e)
    {
        // Rotation and the fixed local position are applied in this load callback, before
        // Start(0).
        GirlAnimation.Rotate();
        GirlAnimation.spriteAnimationObject.transform.localPosition = new Vector3(346, -240, 0);
        GirlAnimation.Start(0);
    }

    #endregion



    private void BoyInit()
    {
        BoyAnimation = new AnimationsGUI(transform);
        BoyAnimation.Rect = new Rect(0, 0, 100, 100);

        BoyClip = SpriteAnimationUtility.LoadClipFromFile("fair_boy_clip");
        if (BoyClip == null)
            return;

        if (BoyClip.atlas == null)
            BoyClip.Loaded += BoyClip_Loaded;
        else
            BoyClip_Loaded(null, null);
    }


    private void BoyClip_Loaded(object sender, System.EventArgs e)
    {
        SpriteAnimationScenario scenario = new SpriteAnimationScenario(BoyClip);

        // Each of 3 or 4 rounds adds a plain idle and oppa, so with 3 rounds the scenario has 1 +
        // 3×2 = 7 steps.
        int count = UnityEngine.Random.Range(3, 5);

        var start = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        scenario.CurrentStep = start;

        SpriteAnimationScenarioStep sesonds_finish = null;
        for (int i = 0; i < count; i++)
        {
            scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
            sesonds_finish = scenario.AddStep("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
        }
        sesonds_finish.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        sesonds_finish.nextStepName = "idle";

        BoyClip.scenario = scenario;

        BoyAnimation.HiLight = true;

        BoyAnimation.clickEventUp += GoWeelyMTClick;

        BoyAnimation.Visible = true;
        BoyAnimation.SpriteClip = BoyClip;
        BoyAnimation.Init(transform, BoyAnimation_Loaded);
    }

    private void BoyAnimation_Loaded(object sender, System.EventArgs e)
    {
        BoyAnimation.Rotate();
        BoyAnimation.spriteAnimationObject.transform.localPosition = new Vector3(360, -206, 0);
        BoyAnimation.Start(0);
    }





    private void OnDestroy()
    {
        // The clips are not deleted here, only the animations and the shared cache; a clip still
        // loading drops its Loaded subscription.
        if (BoyClip != null)
            BoyClip.Loaded -= BoyClip_Loaded;

        if (GirlClip != null)
            GirlClip.Loaded -= GirlClip_Loaded;

        if (BoyAnimation != null)
            BoyAnimation.Delete();

        if (GirlAnimation != null)
            GirlAnimation.Delete();

        // After the animations are deleted, the main camera is sent ResetCamera2D and the shared
        // sprite cache is cleared.
        Camera.mainCamera.SendMessage("ResetCamera2D");
        SpriteAnimationUtility.DeleteCacheObjects();

    }



}
