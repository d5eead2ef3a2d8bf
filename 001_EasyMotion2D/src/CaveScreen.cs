/*
 * Cave screen that loads the GUImining object and passes the Init state to its CaveHandler. Init
 * registers InitAlchemy and CloseAlchemy callbacks, which set TutorialHandler.pendingStepOverride
 * to 52 or back to -1. Step 52 is one of the two steps IsPossibleTutorStep accepts. OnDestroy
 * removes the screen object, then stops and clears the second effects audio source.
 */
using System;
using UnityEngine;

internal class CaveScreen : ScreenBase
{

	private CaveHandler caveHandler;

	internal override EScreenID ScreenID => EScreenID.cave;

	internal override int GetStartStepTutorial(int step)
	{
		return 30;
	}

	protected override bool IsPossibleTutorStep(int step)
	{
		switch (step)
		{
		case 30:
			return true;
		case 52:
			return true;
		default:
			return false;
		}
	}

	internal override void Init(object state)
	{
		m_CallFuncs.Add("InitAlchemy", OnInitAlchemy);
		m_CallFuncs.Add("CloseAlchemy", OnCloseAlchemy);
		World.GetCharacter().SetHudState(ViewVisibilityMode.back);
		// Step 31 starts only while the CAVE part of the active action is pending, even though
		// GetStartStepTutorial reports 30.
		if (World.ActiveAction.IsPartPending("CAVE"))
		{
			World.StartTutorialStep(31u);
		}
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUImining", PanelNames.blb(), false);
		caveHandler = m_ScreenGameObject.GetComponent<CaveHandler>();
		caveHandler.Init(state);
	}

	private void OnInitAlchemy(object sender, EventArgs e)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("OnInitAlchemy");
		}
		TutorialHandler.pendingStepOverride = 52;
	}

	private void OnCloseAlchemy(object sender, EventArgs e)
	{
		if (World.UseDebugLog)
		{
			Debug.Log("OnCloseAlchemy");
		}
		TutorialHandler.pendingStepOverride = -1;
	}

	protected override void OnDestroy()
	{
		UnityEngine.Object.Destroy(m_ScreenGameObject);
		World.AudioSourceFx2.Stop();
		World.AudioSourceFx2.clip = null;
	}
}
