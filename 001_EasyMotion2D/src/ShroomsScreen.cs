/*
 * A screen in back mode that loads the shroom dealer view and passes its state to the handler's
 * Init. OnDestroy stops the CheckBalance coroutine on World.Instance by name before destroying the
 * view.
 */
using System;
using UnityEngine;

class ShroomsScreen : ScreenBase 
{
	public ShroomsScreen() 
	{
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.shrooms;}
	}

	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}
	
	internal override void Init( object state )
	{
		World.UpdateWindowState(ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject("GUIShroomsDealerNew", PanelNames.bme(), false);
		m_ScreenGameObject.GetComponent<ShroomDealerHandlerNew>().Init(state);
	}

	protected override void OnDestroy()
	{
		World.Instance.StopCoroutine("CheckBalance");
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}
}	
