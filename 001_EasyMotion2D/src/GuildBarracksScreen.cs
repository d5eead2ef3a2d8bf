/// <summary>
/// Guild barracks screen. Init sets the window state to back and loads the GUIBarracks object. It
/// turns off IsUseTransition and IsSendBlank, shows help and back buttons, and has no tutorial
/// start step (-1).
/// </summary>
internal class GuildBarracksScreen : ScreenBase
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

	internal override EScreenID ScreenID => EScreenID.guild_barracks;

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
		m_ScreenGameObject = World.LoadGuiObject("GUIBarracks", PanelNames.bmj(), false);
	}
}
