/*
 * A tower defence screen in back mode that loads GUITowerDefence. The static IsActive flag is true
 * from Init until OnDestroy, which also destroys the view. Long back is off, the tutorial starts
 * at 0, and OnGlobalBackClick forwards to OnBackClick.
 */
using UnityEngine;


class TowerDefenceScreen : ScreenBase 
{
	internal static bool IsActive;
	
	public TowerDefenceScreen()
	{
	}
	
	internal override EScreenID ScreenID
	{
		get{return EScreenID.tower_defence;}
	}
	
	internal override int GetStartStepTutorial (int step)
	{
		return 0;
	}

	
	internal override void Init (object state)
	{
		IsActive = true;
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIInterface/GUITowerDefence", PanelNames.bkb (), false);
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
