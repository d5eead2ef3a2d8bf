/*
 * Own-forge variant of the ore screen: it loads the same GUIGameForge3x3 panel, sets isMyForge on
 * its handler, and routes back to the panel's OnBack.
 */
using System;

class GameForgeOreManScreen : ScreenBase
{
    public GameForgeOreManScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.game_forge_ore_man; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);

        m_ScreenGameObject = World.LoadGuiObject("GUIGameForge3x3", PanelNames.Forge3x3Panel(), false);
        // GetComponent gives null if the panel has no GUIGameForge3x3Handler, and setting
        // isMyForge would then throw.
        GUIGameForge3x3Handler forger = m_ScreenGameObject.GetComponent<GUIGameForge3x3Handler>();
        forger.isMyForge = true;
    }

    protected override void Back(object sender, EventArgs eventData)
    {
        m_ScreenGameObject.SendMessage("OnBack");
    }
}
