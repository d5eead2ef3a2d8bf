/// <summary>
/// Guild walls screen. Init sets the window state to back and loads the GUIGuildWalls object. It
/// turns off IsUseTransition and IsSendBlank, shows help and back buttons, and has no tutorial
/// start step (-1).
/// </summary>
internal class GuildWallsScreen : ScreenBase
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

	internal override EScreenID ScreenID => EScreenID.guild_walls;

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
		m_ScreenGameObject = World.LoadGuiObject("GUIGuildWalls", PanelNames.bmm(), false);
	}
}
