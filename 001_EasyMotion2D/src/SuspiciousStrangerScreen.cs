/// <summary>
/// Tavern stranger screen. Init sets the window state to back. While the quest_timer is running, it
/// shows the quest screen with a new ScreenSaveData instead of loading GUITavernStranger.
/// </summary>
internal class SuspiciousStrangerScreen : ScreenBase
{
	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override EScreenID ScreenID => EScreenID.suspicious_stranger;

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		World.UpdateWindowState(ViewVisibilityMode.back);
		if (World.Instance.TimerService.IsTimerRunning(ETimer.quest_timer))
		{
			World.ShowScreenWithData(EScreenID.quest, new ScreenSaveData());
		}
		else
		{
			m_ScreenGameObject = World.LoadGuiObject("GUITavernStranger", PanelNames.bly(), false);
		}
	}
}
