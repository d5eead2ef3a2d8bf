/// <summary>
/// Bartender screen. If the quest_timer value is above zero, Init shows the quest screen and calls
/// ShowTimerMessage with 969 and that timer. Otherwise it sets the back window state and loads
/// GUITavernBartender.
/// </summary>
internal class TavernBartenderScreen : ScreenBase
{
	internal override EScreenID ScreenID => EScreenID.bartender;

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		if (World.Instance.TimerService.GetTimerValue(ETimer.quest_timer) > 0f)
		{
			World.ShowScreen(EScreenID.quest);
			World.ShowTimerMessage(969, ETimer.quest_timer);
		}
		else
		{
			World.UpdateWindowState(ViewVisibilityMode.back);
			m_ScreenGameObject = World.LoadGuiObject("GUITavernBartender", PanelNames.blx(), false);
		}
	}
}
