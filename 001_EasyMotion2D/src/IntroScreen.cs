/*
 * Plays the intro cutscene. Init sets the 2D camera to 800x480, raises the frame rate to 60, shows
 * the intro spinner, switches music and effects on, loads the cutscene and hides the whole HUD.
 * Sleep resets the step and puts the handler to sleep, WakeUp does nothing, and OnDestroy unloads
 * planes, puts the frame rate back to 30 and destroys the handler at once.
 */
using UnityEngine;

internal partial class IntroScreen : ScreenBase
{
    internal const int DefaultStep = 23;
    private IntroHandler m_IntroHandler;
    private int m_Step;

    private bool m_IsFirst;

    private int m_Counter;
    public IntroScreen()
    {
        m_Step = 1;
        m_IsFirst = true;
    }

    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.intro;
        }
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Sleep()
    {
        base.Sleep();
        // m_Step goes back to 1, the same value that the constructor and Init use.
        m_Step = 1;
        if (m_IntroHandler != null)
        {
            m_IntroHandler.Sleep();
        }
    }

    internal override void WakeUp()
    {
    }

    protected override void OnDestroy()
    {
        ResourceHandler.UnloadPlanes();
        // Undoes the frame rate of 60 that Init set.
        Application.targetFrameRate = 30;

        if (m_IntroHandler != null)
        {
            m_IntroHandler.Sleep();
            // DestroyImmediate removes the handler's object within this call rather than at the
            // end of the frame, and the field is then cleared so a second call skips it.
            Object.DestroyImmediate(m_IntroHandler.gameObject);
        }
        m_IntroHandler = null;
    }

    internal override void Init(object state)
    {
        Camera2D cam = Camera.main.GetComponent<Camera2D>();
        cam.screenWidth = 800;
        cam.screenHeight = 480;
        Application.targetFrameRate = 60;
        IntroHandler.Use = true;

        World.Instance.m_SpinnerHandler.ShowSpinner("intro", true);
        m_IsFirst = true;
        m_Step = 1;
        World.SetMusicEnabled2(true);
        World.SetSfxEnabled(true);
        Load();
        World.GetCharacter().SetHudState(ViewVisibilityMode.everythinghide);
    }

    /// <summary>
    /// Puts the intro cutscene (the GUIIntro view with its IntroHandler) under the UI anchor; the
    /// handler plays it and opens hero creation at its end.
    /// </summary>
    private void Load()
    {
        m_IntroHandler = World.LoadGuiObject("GUIIntro", "Intro", false).GetComponent<IntroHandler>();
    }

    protected override bool IsContainsBackBtn()
    {
        return false;
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }
}
