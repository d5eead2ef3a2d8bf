/*
 * Runs the village forge entry screen: a clickable, endlessly replayed smith animation and a
 * two-panel tutorial on the first visit. Clicking the smith or the tooltip opens the forger
 * screen, and closing the rent dialog with true opens the rent screen. OnDestroy frees the
 * animation and sprite assets.
 */
using GUIJalrizo;
using UnityEngine;

// Main screen Forge (first, when we came to mansion)
public class GUIForgeVillageHandler : BaseScreenHandler
{
	[SerializeField]
    private TutorPaneMinigame m_TutorPanelHandler;

    private SpriteAnimationClip _Clip;
    private AnimationsGUI ag;

    public UIAnimationCollider AnimationsGUI_forger_collider;
    public ParticleSystem forgerParticle;
    private GUIForgeRentDialogHandler rentForgeHandler;
    private float timerBlink;
    private int fxCounter;

	protected override void Start()
	{
        // Once the done-once condition has passed the tutorial stays hidden; otherwise the first
        // panel (text 2266, arrow pointing right) is shown and its completion opens the second.
        if (m_TutorPanelHandler != null)
        {
            if (World.ActiveAction.IsDoneOnceConditionPassed())
            {
                TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, false);
            }
            else
            {
                var arrowBck=new ArrowTutorialInfo { m_direction = EArrowTutorialType.right, m_StartPos = new Vector3(-80, 126, 0) };
                m_TutorPanelHandler.Init(false, 2266,
                    TutorialFlags.VILLAGE_FORGE_FIRST, false, HandleOnActionDoneEvent, false, Vector3.zero, Vector3.zero, arrowBck);
            }
        }

        // base.Start runs after the tutorial setup.
        base.Start();

		CreateAnimationsGUI();
        // The collider gets ag even when the clip failed to load, because ag is created before
        // loading.
        AnimationsGUI_forger_collider.AnimationTarget = ag;
	}
    
    #region in smith animation
	private void CreateAnimationsGUI ()
    {
		ag = new AnimationsGUI (transform);
		ag.Rect = new Rect (0, 0, 100, 100);
		_Clip = SpriteAnimationUtility.LoadClipFromFile("forger_clip");

		if(_Clip == null){
			return;
		}
		if(_Clip.atlas == null){
			_Clip.Loaded = OnSpriteAnimationLoaded;
		}else{
            OnSpriteAnimationLoaded(null, null);
        }
	}
    
    /// <summary>
    /// Unlike the forger screen, idle plays once and craft repeats a random count; Random.Range
    /// with ints excludes the maximum, so 5 to 9 times.
    /// </summary>
    private void OnSpriteAnimationLoaded (object sender, System.EventArgs e)
	{
		SpriteAnimationScenario scenario = new SpriteAnimationScenario(_Clip);
		SpriteAnimationScenarioStep idle_step;
		SpriteAnimationScenarioStep finish_step = null;
		idle_step = scenario.AddStep("idle","idle",ESpriteAnimationScenarioAction.Play);
		scenario.CurrentStep = idle_step;
		scenario.AddStep("start","start", ESpriteAnimationScenarioAction.Play);
		scenario.AddStep("craft","craft", ESpriteAnimationScenarioAction.LoopCount, Random.Range(5, 10));
		finish_step = scenario.AddStep("finish","finish", ESpriteAnimationScenarioAction.Play);
		finish_step.action = ESpriteAnimationScenarioAction.PlayAndJamp;
		finish_step.nextStepName = "idle";
		_Clip.scenario = scenario;
		_Clip.eventReciever = transform;
		
		ag.HiLight = true;
		ag.clickEventUp = ClickEvent;
		ag.Visible = true;
		ag.SpriteClip = _Clip;
		ag.Init(transform, PlayAnimationOnComplete);
	}
	
	/// <summary>
	/// The hammer sound plays on every strike and a cough on every fifth, at counts 5, 10, 15 and
	/// so on.
	/// </summary>
	private void ForgerTuk (SpriteAnimationEvent evnt)
    {
		if(forgerParticle != null){
		    forgerParticle.Emit(70);
		}
        World.PlayFx("sfx_blacksmith_craft");
        fxCounter++;
        if (fxCounter % 5 == 0)
        {
            World.PlayFx("sfx_blacksmith_cough");
        }
	}	
	
	private void PlayAnimationOnComplete (object sender, System.EventArgs e)
	{
		// Restarts the animation from frame 0 each time it completes.
		ag.Start (0);
	}

    private void ClickEvent(object sender, System.EventArgs e)
    {
        World.ShowScreenWithData(EScreenID.forge_village_forger, new ScreenSaveData());
    }
    #endregion

	/// <summary>
    /// On tooltip token click - change current screen to Forger Village
    /// </summary>
    private void OnForgerTooltipClick()
    {
        World.ShowScreenWithData(EScreenID.forge_village_forger, new ScreenSaveData());
    }

    void OnDestroy()
    {
        if (ag != null)
        {
            ag.Delete();
        }
        Camera.mainCamera.SendMessage("ResetCamera2D");
        SpriteAnimationUtility.UnloadAllAssets();
	}

    #region Tutor/Dialogs

    /// <summary>
    /// Loads the rent dialog into the popup panel and waits for its close callback.
    /// </summary>
    private void GoToForgeClick()
    {
        rentForgeHandler = World.LoadGuiObject("GUIInterface/GUIForgeRentDialog", PanelNames.GetPopupPanel(), true).GetComponent<GUIForgeRentDialogHandler>();
        rentForgeHandler.closeCallback = HandleRentForgeHandler_onHideEvent;

    }

    private void HandleRentForgeHandler_onHideEvent(object sender, System.EventArgs e)
    {
        // Only a boolean true opens the rent screen; null, false or any other sender does nothing.
        if (sender == null)
                return;

        if (sender is bool)
        {
            if ((bool)sender == true)
                World.ShowScreenWithData(EScreenID.forge_village_rent, new ScreenSaveData());
        }
        
    }


    private void HandleOnActionDoneEvent(object sender, System.EventArgs e)
    {
        // Second tutorial panel: text 2267, arrow pointing left, no further callback, and true as
        // the first argument where the first panel passed false.
        var arrowBck = new ArrowTutorialInfo { m_direction = EArrowTutorialType.left, m_StartPos = new Vector3(50, 126, 0) };
        if (m_TutorPanelHandler != null)
        {
            TransformTools.SetActiveRecursively(m_TutorPanelHandler.gameObject, true);
            m_TutorPanelHandler.Init(true, 2267, TutorialFlags.VILLAGE_FORGE_FIRST, false, null, false, Vector3.zero, Vector3.zero, arrowBck);
        }

    }

    #endregion
}
