/*
 * Screen for the stable inside the mansion. Init records the mansion as the screen before the
 * dialog and creates a MansionNavigator for the PointStable point. The navigator's ready callback
 * creates the building window, and closing the dialog and destroying the screen are passed on to
 * that window. The screen uses no transition and shows no background text.
 */
using System;
using UnityEngine;

internal partial class StableScreen : ScreenBase
{
    public StableScreen() { }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.stable; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        // The step is ignored; -1 gives no tutorial start step on this screen.
        return -1;
    }

    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    internal override void Init(object state)
    {
        // The mansion becomes the screen before the dialog whatever was stored there before.
        if (World.ScreenBeforeDialog != EScreenID.mansion)
        {
            World.ScreenBeforeDialog = EScreenID.mansion;
        }
        // The building window is not made here; it waits for the navigator's ready callback.
        m_Interior = new MansionNavigator(
            new EventHandler(OnScreenGameObject),
            "PointStable",
            new EventHandler(OnNavigatorReady));
    }

    internal override void CloseDlg(bool escape)
    {
        base.CloseDlg(escape);
        m_UpdateWnd.CloseDlg();
    }

    internal override bool IsShowBackGroundTxt()
    {
        return false;
    }

    protected override void OnDestroy()
    {
        if (m_UpdateWnd != null)
        {
            // The window is deleted only if the navigator got far enough to create it.
            m_UpdateWnd.Delete(true);
        }
    }

    /// <summary>
    /// The stable stands in the mansion: its building window opens once the mansion is there.
    /// </summary>
    private void OnNavigatorReady(object sender, EventArgs e)
    {
        // Back in the building window is routed to this screen's OnBackClick.
        m_UpdateWnd = new BuildingWindowController(ScreenID, new EventHandler(OnBackClick), -1, null);
    }
}
