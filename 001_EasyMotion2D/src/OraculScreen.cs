/*
 * An oracle screen in back mode that loads GUIOracul. It has no help button, cannot be set as a
 * screen and sends no blank.
 */
using UnityEngine;

class OraculScreen : ScreenBase
{
	internal OraculScreen()
	{}
	
	internal override EScreenID ScreenID
	{
		get{return EScreenID.oracul;}
	}
	
	internal override bool CanSetScreen()
	{
		return false;
	}
	
	internal override bool IsSendBlank()
	{
		return false;
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override int GetStartStepTutorial (int step)
	{
		return -1;	
	}
	
	internal override void Init(object state)
	{
		World.UpdateWindowState (ViewVisibilityMode.back);
		
		m_ScreenGameObject = World.LoadGuiObject ("GUIOracul", PanelNames.blw (), false);
	}
}
