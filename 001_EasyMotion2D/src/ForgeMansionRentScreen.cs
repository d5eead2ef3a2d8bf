/// <summary>
/// Screen that switches the window state to back, loads the forge rent panel and sets isMyForge on
/// its GUIForgeVillageRentHandler. ForgeVillageRentScreen loads the same panel without setting that
/// flag.
/// </summary>
class ForgeMansionRentScreen : ScreenBase
{
    public ForgeMansionRentScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.forge_mansion_rent; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIForgeMansionRent", PanelNames.ForgeRentPanel(), false);
        GUIForgeVillageRentHandler forgeRentHandler = m_ScreenGameObject.GetComponent<GUIForgeVillageRentHandler>();
        forgeRentHandler.isMyForge = true;
    }
}
