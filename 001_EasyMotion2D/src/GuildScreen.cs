/*
 * Guild screen that shows one of two views, depending on the character's guild id. With id 0 it
 * loads the creation view, wires that view's OnGuildCreated to GuildCreated and restores saved
 * form data from state; any other id loads the guild view with chat. GuildCreated tears the
 * creation view down and runs Init again.
 */
using System.Collections.Generic;
using UnityEngine;

internal partial class GuildScreen : ScreenBase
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
            return EScreenID.guild;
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
        // Id 0 leads to the creation view, and any other id leads to the guild view.
        if (World.GetCharacter().GetGuildId() == 0)
        {
            World.UpdateWindowState(ViewVisibilityMode.back);
            this.m_ScreenGameObject = World.LoadGuiObject("GUIGuildCreate", PanelNames.bmn(), false);
            GuildCreateHandler component = this.m_ScreenGameObject.GetComponent<GuildCreateHandler>();
            component.OnGuildCreated = new System.EventHandler(this.GuildCreated);
            // Only a Dictionary<string, string> is taken as saved form data, and any other state
            // is ignored.
            if (state != null && state is Dictionary<string, string>)
            {
                component.SavedFormData = (Dictionary<string, string>)state;
            }
        }
        else
        {
            World.UpdateWindowState(ViewVisibilityMode.back_chat);
            this.m_ScreenGameObject = World.LoadGuiObject("GUIGuild", PanelNames.bmh(), false);
        }
    }

    /// <summary>
    /// The guild now exists, so the creation view gives way to the guild's own.
    /// </summary>
    private void GuildCreated(object sender, System.EventArgs e)
    {
        Object.Destroy(this.m_ScreenGameObject);
        // Init runs again with null state, so no saved form data carries over, and it reads the
        // guild id afresh to pick the view.
        this.Init(null);
    }
}
