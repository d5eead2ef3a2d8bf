/// <summary>
/// Village forger screen: Init switches the window state to back and loads the
/// GUIForgeVillageForger panel into m_ScreenGameObject. GetStartStepTutorial returns -1 here.
/// </summary>
class ForgeVillageForgerScreen : ScreenBase
{
    public ForgeVillageForgerScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.forge_village_forger; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIForgeVillageForger", PanelNames.ForgerPanel(), false);
    }
}
