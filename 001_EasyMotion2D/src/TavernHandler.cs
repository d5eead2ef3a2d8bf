/*
 * Runs the tavern screen. Start shows or hides the tooltip transforms by World.TooltipsEnabled,
 * sets up four sprite animations (bartender, rat, stranger, slot machine) and hands three of them
 * to the scene colliders. Each Init_ method loads a clip, taking the bartender's and stranger's
 * new-year clips while a holiday named newyear is active. It then either waits for the clip's
 * Loaded event or, when the atlas is already there, builds the animation at once. Clicks on the
 * bartender, stranger and slot machine open their screens. OnDestroy deletes the animations,
 * resets the 2D camera and drops all loaded clips.
 */
using UnityEngine;
using System;
using GUIJalrizo;

/// <summary>
/// Описывает данные событий таверны
/// </summary>
public class TavernHandler : BaseScreenHandler
{

    // -------------- public ---------------
    
    public Transform[] tooltips;

	// -------------- private ---------------

	private SpriteAnimationClip rat_clip;
	private SpriteAnimationClip bartender_clip;
	private SpriteAnimationClip stranger_clip;
    private SpriteAnimationClip slotmaschine_clip;

	private GUIJalrizo.AnimationsGUI AnimationsGUI_bartender;
	private GUIJalrizo.AnimationsGUI AnimationsGUI_stranger;
	private GUIJalrizo.AnimationsGUI AnimationsGUI_rat;
    private GUIJalrizo.AnimationsGUI AnimationsGUI_slotmachine;
	/// <summary>
	/// Character cached in Start; GoToStranger reads it.
	/// </summary>
	private CharacterInfo m_CI;

	public UIAnimationCollider AnimationsGUI_bartender_collider;
	public UIAnimationCollider AnimationsGUI_stranger_collider;
    public UIAnimationCollider AnimationsGUI_slot_collider;

	//==============================================
    //	Functions
    //==============================================

	protected override void Start()
	{
		base.Start();

		m_CI = World.Instance.Character;

        for (int i = 0; i < tooltips.Length; i++)
            tooltips[i].gameObject.SetActiveRecursively(World.TooltipsEnabled);
        
        Init_Bartener();
        Init_Rat();
        Init_Stranger();
        Init_SlotMachine();

		// Runs after the four Init_ calls. The bartender's AnimationsGUI is created before its
		// clip loads, but the stranger's and slot machine's only after theirs load, so a missing
		// clip leaves that collider with a null target.
		AnimationsGUI_bartender_collider.AnimationTarget = AnimationsGUI_bartender;
		AnimationsGUI_stranger_collider.AnimationTarget = AnimationsGUI_stranger;
        AnimationsGUI_slot_collider.AnimationTarget = AnimationsGUI_slotmachine;
	}

	private void GoToBartender()
	{
		World.ShowScreenWithData(EScreenID.bartender, new ScreenSaveData());
	}

    private void GoToStranger()
    {
        // Time left on the quest timer goes straight to the quest screen; otherwise the stranger
        // screen opens unless the life check below stops it.
        if (World.Instance.TimerService.GetTimeleft(ETimer.quest_timer) > 0)
        {
            World.ShowScreenWithData(EScreenID.quest, new ScreenSaveData());
        }
        else
        {
            // Only for an inactive character: life as a percentage of GetItemChance must reach 3
            // or dialog 126 shows instead. Example: life 2 and GetItemChance 100 give 2, so the
            // dialog shows; life 5 gives 5 and the screen opens. With GetItemChance 0 and positive
            // life the ratio is infinite and passes.
            if (!m_CI.IsActive() && (float)m_CI.GetLife() / (float)m_CI.GetItemChance() * 100f < 3f)
            {
                DialogManager.ShowDialogWindowNGUI(126);
                return;
            }

            World.ShowScreenWithData(EScreenID.suspicious_stranger, new ScreenSaveData());
        }
    }

    private void GoToSlotMashine()
    {
        // CanOpenScreen is asked with true as its second argument; a false answer leaves the
        // player on this screen.
        if (!World.GetCharacter().CanOpenScreen(EScreenID.slot_mashine, true))
        {
            return;
        }

        World.ShowScreenWithData(EScreenID.slot_mashine, new ScreenSaveData());
    }

	private void Init_Bartener()
    {
        // Created before the clip load, unlike the other three, so this field is set even when the
        // clip is missing.
        AnimationsGUI_bartender = new GUIJalrizo.AnimationsGUI(transform);

        AnimationsGUI_bartender.Rect = new Rect(0, 0, 100, 100);

        string animation_file_name = "tavern_s_bartender_clip";

		// The holiday name is compared lower-cased, so any casing of newyear selects the holiday
		// clip.
		if(World.Instance.activeHoliday != null && World.Instance.activeHoliday.name.ToLower() == "newyear")
			animation_file_name = "tavern_s_bartender_ny_clip";

		bartender_clip = SpriteAnimationUtility.LoadClipFromFile(animation_file_name);

        if (bartender_clip == null)
            return;
        
        // A clip whose atlas is not there yet finishes through its Loaded handler; otherwise the
        // same handler is called at once with null arguments. The other three Init_ methods follow
        // this pattern.
        if (bartender_clip.atlas == null)
        {
            bartender_clip.Loaded = new System.EventHandler(bartender_clip_OnLoaded);
        }
        else
        {
            bartender_clip_OnLoaded(null, null);
        }
	}

    private void bartender_clip_OnLoaded(object sender, System.EventArgs e)
    {
        // create scenario for animation
        SpriteAnimationScenario s1 = new SpriteAnimationScenario(bartender_clip);

        // Random.Range with ints excludes the upper bound, so repeat is 3 or 4 and each wash loops
        // 5 to 9 times. Example: repeat 3 gives idle plus three start_wash, wash, end_wash
        // triples, ten steps in all.
        int repeat = UnityEngine.Random.Range(3, 5);
        SpriteAnimationScenarioStep step, lastStep = null;
        
        step = s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        s1.CurrentStep = step;

        for (int i = 0; i < repeat; i++)
        {
            s1.AddStep("start_wash", "start_wash", ESpriteAnimationScenarioAction.Play);
            s1.AddStep("wash", "wash", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(5, 10));
            lastStep = s1.AddStep("end_wash", "end_wash", ESpriteAnimationScenarioAction.Play);
        }
        // lastStep is the final end_wash, never null because the loop runs at least three times;
        // it jumps back to idle so the sequence cycles.
        lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        lastStep.nextStepName = "idle";

        bartender_clip.scenario = s1;

        AnimationsGUI_bartender.HiLight = true;
        AnimationsGUI_bartender.clickEventUp = new System.EventHandler(AnimationsGUI_bartender_clickEventUp);
        AnimationsGUI_bartender.Visible = true;
        AnimationsGUI_bartender.SpriteClip = bartender_clip;
        // Init reports back through AnimationsGUI_bartender_loaded, which starts playback at 0.
        AnimationsGUI_bartender.Init(this.transform, new System.EventHandler(AnimationsGUI_bartender_loaded));
    }

	private void AnimationsGUI_bartender_clickEventUp(object sender, System.EventArgs e)
	{
		GoToBartender();
	}

    private void Init_Stranger()
	{
		string animation_file_name = "tavern_s_stranger_clip";
		
		if(World.Instance.activeHoliday != null && World.Instance.activeHoliday.name.ToLower() == "newyear")
			animation_file_name = "tavern_s_stranger_ny_clip";

		stranger_clip = SpriteAnimationUtility.LoadClipFromFile(animation_file_name);

        if (stranger_clip == null)
            return;

        AnimationsGUI_stranger = new GUIJalrizo.AnimationsGUI(transform);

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

        // Same shape as the bartender's: 3 or 4 rounds of idle looped 5 to 9 times followed by
        // ale, with the last ale jumping back to idle.
        int repeat = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep step, lastStep = null;
        
        step = s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        s1.CurrentStep = step;

        for (int i = 0; i < repeat; i++)
        {
            s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(5, 10));
            lastStep = s1.AddStep("ale", "ale", ESpriteAnimationScenarioAction.Play);
        }
        lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        lastStep.nextStepName = "idle";

        stranger_clip.scenario = s1;

        AnimationsGUI_stranger.HiLight = true;
        AnimationsGUI_stranger.clickEventUp = new System.EventHandler(AnimationsGUI_stranger_clickEventUp);
        AnimationsGUI_stranger.Visible = true;
        AnimationsGUI_stranger.SpriteClip = stranger_clip;
        AnimationsGUI_stranger.Init(this.transform, new System.EventHandler(AnimationsGUI_stranger_loaded));
    }

    private void AnimationsGUI_slotmachine_clickEventUp(object sender, System.EventArgs e)
    {
        GoToSlotMashine();
    }

	private void AnimationsGUI_stranger_clickEventUp(object sender, System.EventArgs e)
	{
		GoToStranger();
	}

	private void AnimationsGUI_bartender_loaded(object sender, System.EventArgs e)
	{
		AnimationsGUI_bartender.Start(0);
    }

	private void AnimationsGUI_stranger_loaded(object sender, System.EventArgs e)
	{
		AnimationsGUI_stranger.Start(0);
	}

	private void Init_Rat()
	{
		rat_clip = SpriteAnimationUtility.LoadClipFromFile("tavern_rat_clip");
        
        if(rat_clip == null)
            return;

        AnimationsGUI_rat = new GUIJalrizo.AnimationsGUI(transform);
		
		AnimationsGUI_rat.Rect = new Rect(0, 0, 100, 100);

        if(rat_clip.atlas == null)
        {
            rat_clip.Loaded = new System.EventHandler(rat_clip_OnLoaded);
        }
        else
        {
            rat_clip_OnLoaded(null, null);
        }
	}

    private void rat_clip_OnLoaded(object sender, System.EventArgs e)
    {
        // create scenario for animation
        SpriteAnimationScenario s1 = new SpriteAnimationScenario(rat_clip);

        // Rat rounds are idle looped 3 or 4 times, then wake, again 3 or 4 rounds; no HiLight or
        // click handler is set for the rat.
        int repeat = UnityEngine.Random.Range(3, 5);
		SpriteAnimationScenarioStep step, lastStep = null;
        
        step = s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
        s1.CurrentStep = step;

        for (int i = 0; i < repeat; i++)
        {
            s1.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, UnityEngine.Random.Range(3, 5));
            lastStep = s1.AddStep("wake", "wake", ESpriteAnimationScenarioAction.Play);
        }
        lastStep.action = ESpriteAnimationScenarioAction.PlayAndJamp;
        lastStep.nextStepName = "idle";

        rat_clip.scenario = s1;

        AnimationsGUI_rat.Visible = true;
        AnimationsGUI_rat.SpriteClip = rat_clip;
        AnimationsGUI_rat.Init(this.transform, new System.EventHandler(AnimationsGUI_rat_loaded));
        AnimationsGUI_rat.dot.depth = 0;
    }

    private void AnimationsGUI_rat_loaded(object sender, System.EventArgs e)
    {
		AnimationsGUI_rat.Start(0);
    }

    private void Init_SlotMachine()
    {
        slotmaschine_clip = SpriteAnimationUtility.LoadClipFromFile("tavern_slotmachine");

        if (slotmaschine_clip == null)
            return;

        AnimationsGUI_slotmachine = new GUIJalrizo.AnimationsGUI(this.transform);
        AnimationsGUI_slotmachine.Rect = new Rect(0, 0, 100, 100);

        if (slotmaschine_clip.atlas == null)
        {
            slotmaschine_clip.Loaded = new System.EventHandler(slotmaschine_clip_OnLoaded);
        }
        else
        {
            slotmaschine_clip_OnLoaded(null, null);
        }
    }

    private void slotmaschine_clip_OnLoaded(object sender, System.EventArgs e)
    {
        // The slot machine gets no scenario; only highlight, click handler, visibility and clip
        // are set before Init.
        AnimationsGUI_slotmachine.HiLight = true;
        AnimationsGUI_slotmachine.clickEventUp = new System.EventHandler(AnimationsGUI_slotmachine_clickEventUp);
        AnimationsGUI_slotmachine.Visible = true;
        AnimationsGUI_slotmachine.SpriteClip = slotmaschine_clip;
        AnimationsGUI_slotmachine.Init(this.transform, new System.EventHandler(AnimationsGUI_slotmachine_loaded));
    }

    private void AnimationsGUI_slotmachine_loaded(object sender, System.EventArgs e)
    {
		AnimationsGUI_slotmachine.Start(0);
    }

    private void OnDestroy()
    {
        // Each AnimationsGUI may still be null if its clip failed to load, hence the checks.
        if (this.AnimationsGUI_bartender != null)
            this.AnimationsGUI_bartender.Delete();

        if (this.AnimationsGUI_stranger != null)
            this.AnimationsGUI_stranger.Delete();

        if (this.AnimationsGUI_rat != null)
            this.AnimationsGUI_rat.Delete();

        if (this.AnimationsGUI_slotmachine != null)
            this.AnimationsGUI_slotmachine.Delete();

        // Sent by name; if nothing on the main camera has ResetCamera2D, SendMessage logs an
        // error.
        Camera.mainCamera.SendMessage("ResetCamera2D");

        // delete all unneeded textures
        SpriteAnimationUtility.DeleteAllClips();
    }

}
