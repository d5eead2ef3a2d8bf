/*
 * Shows the weekly tournaments screen with a decorative girl animation and tabbed windows. Start
 * loads the girl clip the same way as the fair screen, but leaves her unhighlighted and without a
 * click handler, then opens tab 0. Switching tabs stores the index, activates the matching window
 * and fills it. Tab 0 sets the help balloon text, and tab 1 clears the rating table.
 */
using System;
using UnityEngine;
using GUIJalrizo;

public class GUIFairTournamentsWeeklyHandler : BaseScreenHandler
{

    private SpriteAnimationClip GirlClip;
    private AnimationsGUI GirlAnimation;

    public Transform[] Windows;

    private int tabId;

    public UIButtonColored buttonPlay;

    public UILabel labelJackPot;
    public UILabel labelInfo;

    public UISlider ratingSlider;

    public UITableChat ratingTable;
    public TournamentResultsLineInfo ratingBlank;

    public Transform baloon;
    public UILabel labelBaloon;
    public int replayCost = 5;


    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        GirlInit();

        OnTabClick(0);
    }


    private void OnTabClick(int id)
    {
        tabId = id;
        // The tab index is passed with the Windows array to NGUITools.SetActiveTransform before
        // the window contents are filled.
        NGUITools.SetActiveTransform(Windows, id);

        InitCurrentWidown();
    }

    private void InitCurrentWidown()
    {
        // Only ids 0 and 1 have content; any other id switches windows but fills nothing.
        switch (tabId)
        {
            case 0: InitCurrWeekly(); break;
            case 1: InitRating(); break;
        }
    }

    private void InitCurrWeekly()
    {
        labelBaloon.text = Locale.GetText("weekly_tournaments_help");
    }



    private void InitRating()
    {
        // блок
        TransformTools.SetActiveRecursively(ratingBlank.gameObject, false);

        // старые удалить
        TournamentResultsLineInfo[] _LineInfo = ratingTable.GetComponentsInChildren<TournamentResultsLineInfo>();
        // Every TournamentResultsLineInfo found under the table has its GameObject destroyed, so
        // opening the rating tab starts from an empty table.
        for (int i = _LineInfo.Length - 1; i >= 0; i--)
        {
            GameObject.Destroy(_LineInfo[i].gameObject);
        }
    }


    #region girl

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

        // Integer Range excludes 5, giving 3 or 4 rounds, each adding wellcome, a two-loop idle
        // and oppa after the opening idle.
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

        // HiLight is off and no clickEventUp handler is attached, so the girl here only plays.
        GirlAnimation.HiLight = false;

        GirlAnimation.Visible = true;
        GirlAnimation.SpriteClip = GirlClip;
        GirlAnimation.Init(transform, GirlAnimation_Loaded);
    }

    private void GirlAnimation_Loaded(object sender, System.EventArgs e)
    {
        GirlAnimation.Start(0);
    }

    #endregion

}
