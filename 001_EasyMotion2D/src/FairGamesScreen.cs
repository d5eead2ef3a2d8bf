/// <summary>
/// Screen that loads the GUIFairGames panel and hands its FairGameSelectorHandler a currScrId. The
/// id comes from an int state. A null or non-int state leaves the default of -2, so a state of 5
/// sets 5 and a null state sets -2.
/// </summary>
internal class FairGamesScreen : ScreenBase
{
	internal override EScreenID ScreenID => EScreenID.fair_games;

	protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.UpdateWindowState(ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIFairGames", PanelNames.bls(), false);
		int num = -2;
		if (state != null && state is int)
		{
			num = (int)state;
		}
		m_ScreenGameObject.GetComponent<FairGameSelectorHandler>().currScrId = num;
	}
}
