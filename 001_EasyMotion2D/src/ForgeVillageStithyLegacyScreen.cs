/// <summary>
/// Loads the GUIForgeVillageStithy panel under the forge_village_stithy id, without setting
/// isMyForge as ForgeVillageStithyScreen does for the same panel.
/// </summary>
class ForgeVillageStithyLegacyScreen : ScreenBase
{
    public ForgeVillageStithyLegacyScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.forge_village_stithy; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIForgeVillageStithy", PanelNames.StithyPanel(), false);
    }
}
