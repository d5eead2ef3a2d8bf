/*
 * Online screen: Init sets the back window state and loads GUIOnline under PanelNames.bnm(). It
 * uses no transition and no help button, answers false to IsSendBlank and CanSetScreen, and has no
 * tutorial step.
 */
using UnityEngine;

internal class OnlineScreen : ScreenBase
{
    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIOnline", PanelNames.bnm(), false);
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.online;
        }
    }
}
