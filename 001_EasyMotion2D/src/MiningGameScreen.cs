/*
 * A mining game screen in back mode that loads GUIMinigGame. The static IsActive flag is true from
 * Init until OnDestroy, which also destroys the view. Long back is off, the tutorial starts at 0,
 * and OnGlobalBackClick forwards to OnBackClick.
 */
using UnityEngine;


class MiningGameScreen : ScreenBase 
{
	internal static bool IsActive;
	
	public MiningGameScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get{return EScreenID.minig_game;}
	}
	
	internal override int GetStartStepTutorial (int step)
	{
		return 0;
	}

	
	internal override void Init (object state)
	{
		IsActive = true;
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIMinigGame", PanelNames.bka (), false);
	}


	void OnGlobalBackClick ()
	{
		OnBackClick (null, null);
	}

	internal override bool IsPossibleLongBack()
	{
		return false;
	}


	protected override void OnDestroy()
	{
		IsActive = false;
		Object.Destroy(m_ScreenGameObject);
	}
}
