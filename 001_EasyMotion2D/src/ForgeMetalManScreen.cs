/*
 * A screen that sets the window to back mode and loads the 4x4 forge view, marking the forge as
 * the player's own. The back action is sent to the view as an OnBack message instead of using the
 * base back handling.
 */
using UnityEngine;


class ForgeMetalManScreen : ScreenBase 
{
	public ForgeMetalManScreen() 
	{
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.game_forge_metal_man;}
	}

	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}

	internal override void Init (object state)
	{
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIGameForge4x4", PanelNames.bou (), false);
		
		m_ScreenGameObject.GetComponent<GUIGameForge4x4Handler> ().isMyForge = true;
	}

	protected override void Back (object sender, System.EventArgs eventData)
	{
		m_ScreenGameObject.SendMessage ("OnBack");
	}
}
