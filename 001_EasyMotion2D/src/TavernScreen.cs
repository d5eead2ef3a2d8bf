/// <summary>
/// Tavern screen whose tutorial starts at step 27 and accepts steps 27 to 29. When the TAVERN part
/// of World.ActiveAction is pending, Init starts step 27 before loading GUITavern. WakeUp is
/// overridden to do nothing.
/// </summary>
internal class TavernScreen : ScreenBase
{
	internal override EScreenID ScreenID => EScreenID.tavern;

	internal override int GetStartStepTutorial(int step)
	{
		return 27;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		switch (step)
		{
		case 27:
			return true;
		case 28:
			return true;
		case 29:
			return true;
		default:
			return false;
		}
	}

	internal override void WakeUp()
	{
	}

	internal override void Init(object state)
	{
		World.UpdateWindowState(ViewVisibilityMode.back);
		if (World.ActiveAction.IsPartPending("TAVERN"))
		{
			World.StartTutorialStep(27u);
		}
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUITavern", PanelNames.blv(), false);
	}
}
