/// <summary>
/// Reports the forge_mansion_stithy id, loads the same stithy panel as the village screen, and sets
/// isMyForge on that panel's handler.
/// </summary>
class ForgeVillageStithyScreen : ScreenBase
{
    public ForgeVillageStithyScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.forge_mansion_stithy; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIForgeVillageStithy", PanelNames.StithyPanel(), false);
        // GetComponent gives null if the panel has no GUIForgeVillageStithyHandler, and the next
        // line would then throw.
        GUIForgeVillageStithyHandler forgeStithyHandler = m_ScreenGameObject.GetComponent<GUIForgeVillageStithyHandler>();
        forgeStithyHandler.isMyForge = true;
    }
}
