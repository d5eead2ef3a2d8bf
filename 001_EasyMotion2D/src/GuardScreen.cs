/*
 * A guard screen in back mode that loads GUIGuard. Its tutorial starts at step 31, and 31 is the
 * only step it allows.
 */
using UnityEngine;


class GuardScreen : ScreenBase 
{
	public GuardScreen() 
	{
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.guard;}
	}

	internal override int GetStartStepTutorial (int step)
	{
		return 31;
	}
	
	internal override bool IsSendBlank()
	{
		return false;
	}
	
	protected override bool IsPossibleTutorStep(int step)
	{
		switch (step) 
		{
		case 31:
			return true;
		}
		
		return false;
	}

	internal override void Init (object state)
	{
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIGuard", PanelNames.bmi (), false);
	}
}
