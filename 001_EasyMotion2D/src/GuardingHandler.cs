/*
 * Runs the screen shown while guarding is in progress: it animates a knight and a dragon and shows
 * the remaining guard time. Update reads the guard timer each frame, fills the progress bar with
 * the share of time left and returns to the guard screen when it runs out. Each animation loads
 * its clip, builds a looping scenario once the atlas is ready, then starts when its animation
 * reports ready. OnDestroy deletes both and unloads unused atlases.
 */
using GUIJalrizo;
using UnityEngine;

public class GuardingHandler : BaseScreenHandler
{
    public UIProgressBarColored progressbar;

    private float timeGuardingSeconds = 0;

    SpriteAnimationClip _clipKnight;
    SpriteAnimationClip _clipDragon;
    GUIJalrizo.AnimationsGUI _animKnight;
    GUIJalrizo.AnimationsGUI _animDragon;

	public UIAnimationCollider AnimationsGUI_collider;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        CreatelAnimationKnight();
        CreatelAnimationDragon();

		AnimationsGUI_collider.AnimationTarget = _animKnight;
    }

    void OnCancelClick()
	{
		CancelGuardPacket _packet = new CancelGuardPacket();
		// Queued with no response handler; this method doesn't switch screens itself, Update does
		// once the timer reaches zero.
		ServerHandler.QueuePacket(_packet);
    }

	// Update is called once per frame
	void Update () {
		

        timeGuardingSeconds = World.Instance.TimerService.GetSecondsLeft(ETimer.guard_timer);

        if (timeGuardingSeconds <= 0)
		{
			World.ShowScreen(EScreenID.guard);
		}
		else
		{
            // Share of time left, not elapsed: 1800 of 7200 seconds gives 0.25, so the bar empties
            // as guarding goes on.
            progressbar.sliderValue = timeGuardingSeconds / World.Instance.TimerService.GetTotalSeconds(ETimer.guard_timer);
            progressbar.SetCustomText(World.Instance.TimerService.GetStringTimeLeft(ETimer.guard_timer));
        }
	}
    
    void OnClickKnight(object sender, System.EventArgs e)
    {
        // Clicking the knight interrupts an idle step with lean or a sleep step with wake; other
        // steps ignore the click.
        if (_animKnight.SpriteClip.scenario._currentStep.name == "idle")
            _animKnight.SpriteClip.scenario.JampToStep("lean");
        if (_animKnight.SpriteClip.scenario._currentStep.name == "sleep")
            _animKnight.SpriteClip.scenario.JampToStep("wake");
    }

    void CreatelAnimationKnight()
    {
        _animKnight = new AnimationsGUI(transform);
        _animKnight.Rect = new Rect(0, 0, 100, 100);

        _clipKnight = SpriteAnimationUtility.LoadClipFromFile("guarding_knight_clip");

        if (_clipKnight == null)
            return;

        // Building waits for the clip's Loaded callback if its atlas isn't loaded yet, otherwise
        // it runs at once.
        if (_clipKnight.atlas == null)
            _clipKnight.Loaded = OnClipKnightLoaded;
        else
            OnClipKnightLoaded(null, null);
    }

    void OnClipKnightLoaded(object sender, System.EventArgs e)
    {
        // A destroyed component compares equal to null in Unity, so a late callback after the
        // screen closed does nothing.
        if (this == null)
            return;

        SpriteAnimationScenario _scenario = new SpriteAnimationScenario(_clipKnight);
        // Random.Range with ints excludes the maximum: 3 or 4 cycles, with idle and sleep each
        // looping 3 or 4 times.
        int _countIdles = Random.Range(3, 5);
        SpriteAnimationScenarioStep _firstStep;
        SpriteAnimationScenarioStep _lastStep = null;

        _firstStep = _scenario.AddStep("idle", "idle_begin", ESpriteAnimationScenarioAction.Play);
        _scenario.CurrentStep = _firstStep;
        for (int i = 0; i < _countIdles; i++)
        {
            _scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, Random.Range(3, 5));
            _scenario.AddStep("lean", "lean", ESpriteAnimationScenarioAction.Play);
            _scenario.AddStep("sleep", "sleep", ESpriteAnimationScenarioAction.LoopCount, Random.Range(3, 5));
            _scenario.AddStep("wake", "wake", ESpriteAnimationScenarioAction.Play);
            _lastStep = _scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        }
        // The last idle of the final cycle jumps back to idle_begin, so the scenario repeats.
        _lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        _lastStep.nextStepName = "idle_begin";
        _clipKnight.scenario = _scenario;

        // The click handler is set once the scenario exists, because OnClickKnight reads the
        // clip's scenario.
        _animKnight.clickEventDown = OnClickKnight;

        _animKnight.Visible = true;
        _animKnight.SpriteClip = _clipKnight;
        _animKnight.Init(transform, OnAnimationKnightReady);

    }

    void OnAnimationKnightReady(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        _animKnight.Start(0);
    }

    void CreatelAnimationDragon()
    {
        _animDragon = new AnimationsGUI(transform);
        _animDragon.Rect = new Rect(0, 0, 100, 100);
        _clipDragon = SpriteAnimationUtility.LoadClipFromFile("guarding_dragon_clip");

        if (_clipDragon == null)
            return;

        if (_clipDragon.atlas == null)
            _clipDragon.Loaded = OnClipDragonLoaded;
        else
            OnClipDragonLoaded(null, null);
    }

    void OnClipDragonLoaded(object sender, System.EventArgs e)
    {
        if (this == null)
            return;

        SpriteAnimationScenario _scenario = new SpriteAnimationScenario(_clipDragon);
        // The dragon runs 3 or 4 cycles of idle looped 2 to 4 times, ear, then idle, and then
        // repeats from idle_begin.
        int _countIdles = Random.Range(3, 5);
        SpriteAnimationScenarioStep _firstStep;
        SpriteAnimationScenarioStep _lastStep = null;

        _firstStep = _scenario.AddStep("idle", "idle_begin", ESpriteAnimationScenarioAction.Play);
        _scenario.CurrentStep = _firstStep;
        for (int i = 0; i < _countIdles; i++)
        {
            _scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, Random.Range(2, 5));
            _scenario.AddStep("ear", "ear", ESpriteAnimationScenarioAction.Play);
            _lastStep = _scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        }
        _lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        _lastStep.nextStepName = "idle_begin";
        _clipDragon.scenario = _scenario;

        _animDragon.SpriteClip = _clipDragon;
        _animDragon.Init(transform, OnAnimationDragonReady);

    }

    void OnAnimationDragonReady(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        _animDragon.Start(0);
    }

    void OnDestroy()
    {
        Camera.mainCamera.SendMessage("ResetCamera2D");

        if (_animDragon != null)
        {
            _animDragon.Delete();
        }
        if (_animKnight != null)
        {
            _animKnight.Delete();
        }

        SpriteAnimationUtility.UnloadUnusedAtlases();

    }
}
