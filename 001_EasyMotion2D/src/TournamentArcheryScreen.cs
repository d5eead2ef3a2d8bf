/*
 * A tournament archery screen in back mode that loads GUITournamentArchery. It is excluded from
 * the dragon intro and cannot be set as a screen.
 */
using UnityEngine;


class TournamentArcheryScreen : ScreenBase 
{
	public TournamentArcheryScreen() 
	{
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.tournament_archery;}
	}

	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}

	internal override bool IsPossibleScreenForDragonIntro ()
	{
		return false;
	}

	internal override bool CanSetScreen ()
	{
		return false;
	}
	

	internal override void Init (object state)
	{
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIInterface/GUITournamentArchery", PanelNames.bon (), false);
	}
}
