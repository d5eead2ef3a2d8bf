/*
 * Debriefing screen shown after a battle. Init hides the character HUD, then loads the
 * GUIDebriefing object under the PanelNames.bnn() panel. It shows neither a help nor a back
 * button, returns false from CanSetScreen and IsPossibleScreenForDragonIntro, and has no tutorial
 * start step.
 */
using System;

internal class BattleDebriefingScreen : ScreenBase
{

	private FightResult fightResult;

	protected override bool IsContainsHelpBtn()
	{
		return false;
	}

	internal override bool CanSetScreen()
	{
		return false;
	}

	internal override bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}

	protected override void Back(object sender, EventArgs e)
	{
		base.Back(sender, e);
	}

	protected override bool IsContainsBackBtn()
	{
		return false;
	}

	internal override EScreenID ScreenID => EScreenID.battle_debriefing;

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.GetCharacter().SetHudState(ViewVisibilityMode.hide);
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIDebriefing", PanelNames.bnn(), true);
	}
}
