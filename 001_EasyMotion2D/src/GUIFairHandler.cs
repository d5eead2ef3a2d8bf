/*
 * Shows a fair screen with two clickable sprite characters: a girl that opens the fair games
 * screen, and a boy that opens the archery tournament screen if that screen is unlocked. Start
 * creates each AnimationsGUI and hands it to its collider, then loads the character's clip from
 * file. Once the clip's atlas is ready, the Loaded handler builds a randomized scenario, wires the
 * click and starts playback. OnDestroy unhooks pending Loaded handlers, deletes the clips and
 * animations, resets the 2D camera and clears the shared sprite cache.
 */
using System;
using UnityEngine;
using GUIJalrizo;

public class GUIFairHandler : BaseScreenHandler
{

    internal const int MaxFairSlots = 6;

    private SpriteAnimationClip GirlClip;
    private SpriteAnimationClip BoyClip;

    private AnimationsGUI GirlAnimation;
    private AnimationsGUI BoyAnimation;

    public UIAnimationCollider AnimationsGUI_girl_collider;
    public UIAnimationCollider AnimationsGUI_boy_collider;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // The collider target can be assigned right after each Init because Init creates the
        // AnimationsGUI before any loading, so the reference exists even if the clip is still
        // loading or failed to load.
        GirlInit();

        AnimationsGUI_girl_collider.AnimationTarget = GirlAnimation;

        BoyInit();

        AnimationsGUI_boy_collider.AnimationTarget = BoyAnimation;

    }


    private void OnGoToGamesClick()
    {
        World.ShowScreenWithData(EScreenID.fair_games, new ScreenSaveData());
    }

    private void OnEnterGames()
    {
        OnGoToGamesClick();
    }

    private void GirlClick(object sender, System.EventArgs e)
    {
        OnGoToGamesClick();
    }


    private void OnGoToChallengesClick()
    {
        // A locked tournament_archery screen makes this click do nothing beyond the manager's own
        // check.
        if (!World.GetScreenManager().CheckScreenIsUnlocked(EScreenID.tournament_archery, true))
            return;

        World.ShowScreenWithData(EScreenID.tournament_archery, new ScreenSaveData());
    }

    private void BoyClick(object sender, System.EventArgs e)
    {
        OnGoToChallengesClick();
    }


    #region girl

    /// <summary>
    /// If the clip file yields null, the animation object stays created but never gets a clip,
    /// click handler or Start call. When the atlas is already present, the Loaded handler runs at
    /// once instead of waiting for the event.
    /// </summary>
    private void GirlInit()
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

        // Integer Random.Range excludes the maximum, so count is 3 or 4.
        int count = UnityEngine.Random.Range(3, 5);

        var start = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        // The opening idle step is made current so playback begins with it.
        scenario.CurrentStep = start;

        SpriteAnimationScenarioStep sesonds_finish = null;
        // Each pass appends wellcome, a two-loop idle and oppa, so with count 3 the scenario holds
        // 1 + 3×3 = 10 steps.
        for (int i = 0; i < count; i++)
        {
            scenario.AddStep("wellcome", "wellcome", ESpriteAnimationScenarioAction.Play);
            scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, 2);
            sesonds_finish = scenario.AddStep("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
        }
        // Only the last oppa step becomes PlayAndJamp with nextStepName "idle"; count is at least
        // 3, so the variable is never null here.
        sesonds_finish.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        sesonds_finish.nextStepName = "idle";

        GirlClip.scenario = scenario;

        GirlAnimation.HiLight = true;

        // The click is hooked up only after the clip has loaded, so the girl is not clickable
        // before that.
        GirlAnimation.clickEventUp += GirlClick;

        GirlAnimation.Visible = true;
        GirlAnimation.SpriteClip = GirlClip;
        // Init gets GirlAnimation_Loaded as its completion callback, which starts playback at 0.
        GirlAnimation.Init(transform, GirlAnimation_Loaded);
    }

    private void GirlAnimation_Loaded(object sender, System.EventArgs e)
    {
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

        int count = UnityEngine.Random.Range(3, 5);

        var start = scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        scenario.CurrentStep = start;

        SpriteAnimationScenarioStep sesonds_finish = null;
        for (int i = 0; i < count; i++)
        {
            // Each pass appends a plain idle and then oppa, so with count 4 the scenario holds 1 +
            // 4×2 = 9 steps.
            scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
            sesonds_finish = scenario.AddStep("oppa", "oppa", ESpriteAnimationScenarioAction.Play);
        }
        sesonds_finish.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        sesonds_finish.nextStepName = "idle";

        BoyClip.scenario = scenario;

        BoyAnimation.HiLight = true;

        BoyAnimation.clickEventUp += BoyClick;

        BoyAnimation.Visible = true;
        BoyAnimation.SpriteClip = BoyClip;
        BoyAnimation.Init(transform, BoyAnimation_Loaded);

    }

    private void BoyAnimation_Loaded(object sender, System.EventArgs e)
    {
        BoyAnimation.Start(0);
    }




    private void OnDestroy()
    {
        // Clip data is deleted only if its atlas was loaded; a clip still loading drops its Loaded
        // subscription and is destroyed as well.
        if (BoyClip != null)
        {
            BoyClip.Loaded -= BoyClip_Loaded;
            if (BoyClip.atlas != null)
                BoyClip.Delete();
            GameObject.Destroy(BoyClip);
            BoyClip = null;
        }

        if (GirlClip != null)
        {
            GirlClip.Loaded -= GirlClip_Loaded;
            if (GirlClip.atlas != null)
                GirlClip.Delete();
            GameObject.Destroy(GirlClip);
            GirlClip = null;
        }

        if (BoyAnimation != null)
            BoyAnimation.Delete();
        // The fields are set to null even when already null, so this teardown leaves nothing to
        // delete twice.
        BoyAnimation = null;

        if (GirlAnimation != null)
            GirlAnimation.Delete();
        GirlAnimation = null;

        // After both clips and animations are gone, the main camera is sent ResetCamera2D and the
        // shared sprite animation cache is cleared.
        Camera.mainCamera.SendMessage("ResetCamera2D");
        SpriteAnimationUtility.DeleteCacheObjects();

    }

}
