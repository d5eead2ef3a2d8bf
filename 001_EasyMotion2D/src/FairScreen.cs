/*
 * Fair screen: Init switches the window state to back and loads the GUIFair view under the name
 * from PanelNames.blr(). It has no tutorial start step and returns -1.
 */
using UnityEngine;

internal class FairScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.fair;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIFair", PanelNames.blr(), false);
    }
}
