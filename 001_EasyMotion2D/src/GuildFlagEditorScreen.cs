/*
 * Guild flag editor screen: Init loads GUIGuildFlagEditor, and SetFlag then hands the starting
 * flag name to that view's FlagEditorController. The screen answers false to CanSetScreen and
 * IsSendBlank and has no tutorial step.
 */
using UnityEngine;

internal class GuildFlagEditorScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.guild_falg_editor;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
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
        this.m_ScreenGameObject = World.LoadGuiObject("GUIGuildFlagEditor", PanelNames.bmo(), false);
    }

    /// <summary>
    /// The editor starts from this flag.
    /// </summary>
    internal void SetFlag(string flagName)
    {
        // Before Init has loaded the view this does nothing, so it must be called after Init; a
        // view without a FlagEditorController would throw NullReferenceException here.
        if (this.m_ScreenGameObject != null)
        {
            this.m_ScreenGameObject.GetComponent<FlagEditorController>().startFlagName = flagName;
        }
    }
}
