/// <summary>
/// Weekly tournament screen that sets the back window state and loads GUIFairTournamentWeekly.
/// CanSetScreen and IsPossibleScreenForDragonIntro return false, and no tutorial step applies.
/// </summary>
internal class TournamentWeeklyScreen : ScreenBase
{
	internal override EScreenID ScreenID => EScreenID.tournament_weekly;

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
		m_ScreenGameObject = World.LoadGuiObject("GUIFairTournamentWeekly", PanelNames.blu(), false);
	}
}
