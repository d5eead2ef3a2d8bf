/*
 * Guarding screen: it loads GUIGuarding with the back window state, answers false to CanSetScreen
 * and IsSendBlank, and takes tutorial step 31 as its own.
 */
using UnityEngine;

internal class GuardingScreen : ScreenBase
{
    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.guarding;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        // Returns step 31 whatever step is passed in.
        return 31;
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        // 31 is the only tutorial step accepted here, the same value GetStartStepTutorial returns.
        switch (step)
        {
            case 31:
                return true;
        }
        return false;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIGuarding", PanelNames.bmg(), false);
    }
}
