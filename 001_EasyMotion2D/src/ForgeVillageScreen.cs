/*
 * A screen that sets the window to back mode and loads the GUIForgeVillage view under its panel.
 */
using UnityEngine;


class ForgeVillageScreen : ScreenBase
{
	public ForgeVillageScreen()
	{
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.forge_village;}
	}

	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}

	internal override void Init (object state)
	{
		World.UpdateWindowState (ViewVisibilityMode.back);
		m_ScreenGameObject = World.LoadGuiObject ("GUIForgeVillage", PanelNames.bop (), false);
	}
}
