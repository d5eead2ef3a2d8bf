/*
 * Metal forge screen that loads the GUIGameForge4x4 panel. On back, it sends OnBack to that panel
 * instead of leaving the screen.
 */
using System;

class GameForgeMetalScreen : ScreenBase
{
    public GameForgeMetalScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.game_forge_metal; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIGameForge4x4", PanelNames.Forge4x4Panel(), false);
    }

    protected override void Back(object sender, EventArgs eventData)
    {
        m_ScreenGameObject.SendMessage("OnBack");
    }
}
