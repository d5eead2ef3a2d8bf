/*
 * Fair tournaments screen: Init sets the back window state and loads GUIFairTournaments under
 * PanelNames.blt(). It answers false both for the dragon intro and for CanSetScreen, and it has no
 * tutorial start step.
 */
using UnityEngine;

internal class FairTournamentsScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.fair_tournaments;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override bool IsPossibleScreenForDragonIntro()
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
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIFairTournaments", PanelNames.blt(), false);
    }
}
