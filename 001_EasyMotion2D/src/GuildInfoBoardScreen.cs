/*
 * Guild info board screen: Init sets the back window state and loads GUIGuildInfoBoard under
 * PanelNames.bmk(). It shows help and back buttons, uses no transition, answers false to
 * IsSendBlank and has no tutorial step.
 */
using UnityEngine;

internal class GuildInfoBoardScreen : ScreenBase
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
        return true;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.guild_infoboard;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    protected override bool IsContainsBackBtn()
    {
        return true;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIGuildInfoBoard", PanelNames.bmk(), false);
    }
}
