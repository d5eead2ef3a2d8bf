/*
 * Guild headquarters screen that loads GUIGuildWindow after setting the back window state. It
 * shows help and back buttons and turns off transition and blank send.
 */
using System.Collections.Generic;

internal class GuildHqScreen : ScreenBase
{
	internal override bool IsUseTransition => false;

	protected override bool IsContainsHelpBtn()
	{
		return true;
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override EScreenID ScreenID => EScreenID.guild_hq;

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
		m_ScreenGameObject = World.LoadGuiObject("GUIGuildWindow", PanelNames.bmp(), false);
		// Saved inputs go to GUIguildHqHandler only when state is a string dictionary; any other
		// state is ignored.
		if (state != null && state is Dictionary<string, string>)
		{
			m_ScreenGameObject.GetComponent<GUIguildHqHandler>().savedInputs = (Dictionary<string, string>)state;
		}
	}
}
