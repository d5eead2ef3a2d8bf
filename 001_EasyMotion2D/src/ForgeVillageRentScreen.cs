/// <summary>
/// Village forge rent screen that loads the same rent panel as ForgeMansionRentScreen but leaves
/// the handler's isMyForge untouched.
/// </summary>
class ForgeVillageRentScreen : ScreenBase
{
    public ForgeVillageRentScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.forge_village_rent; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIForgeVillageRent", PanelNames.ForgeRentPanel(), false);
    }
}
