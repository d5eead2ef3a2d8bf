/*
 * Cauldron screen of the alchemy feature. Init sets the window state to back and loads the
 * cauldron GUI prefab under the cauldron panel parent. The screen opts out of blank sends,
 * tutorial steps and the dragon intro, and it cannot be left while a boil is in progress.
 */
using UnityEngine;






internal class AlchemyCauldronScreen : ScreenBase
{

    //-------------------------------------------------------------------------
    internal override EScreenID ScreenID
    {
        get{return EScreenID.alchemy_cauld;}
    }
    //-------------------------------------------------------------------------
	internal override bool IsSendBlank()
	{
		return false;
    }
    //-------------------------------------------------------------------------
    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }
    //-------------------------------------------------------------------------
    protected override bool IsPossibleTutorStep(int step){
    	return false;
    }
    //-------------------------------------------------------------------------
    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }
    //-------------------------------------------------------------------------
    internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        // GUIAlchemyCauldHandler.boilProcess is read fresh on every call, so every target screen
        // is refused until the boil flag clears, whether onlycheck is set or not.
        return !GUIAlchemyCauldHandler.boilProcess;
    }
    //-------------------------------------------------------------------------
	internal override void Init(object state)
	{
		World.UpdateWindowState(ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIAlchemyCauld",PanelNames.GetCauldronParent(),false);
    }
    //-------------------------------------------------------------------------    
}
//=============================================================================
