/*
 * Slot machine screen. Init registers the InitWin and ResetWin calls in m_CallFuncs, sets the back
 * window state and loads GUISlotMashine. The screen can be set only while the character is active,
 * it blocks every screen change in offline mode, and on Reinit it goes back rather than
 * rebuilding.
 */
using UnityEngine;

internal partial class SlotMachineScreen : ScreenBase
{

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return World.GetCharacter().IsActive();
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.slot_mashine;
        }
    }

    internal override void Init(object state)
    {
        this.m_CallFuncs.Add("InitWin", new System.EventHandler(this.OnInitWin));
        this.m_CallFuncs.Add("ResetWin", new System.EventHandler(this.OnResetWin));
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUISlotMashine", PanelNames.bny(), false);
    }

    protected override void Back(object sender, System.EventArgs e)
    {
        base.Back(sender, e);
    }

    internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        // The target screen and onlycheck are not consulted; only the offline flag decides.
        return !World.IsOfflineMode;
    }

    internal override void Reinit()
    {
        World.GoBackScreen();
    }

    internal override int GetStartStepTutorial(int step)
    {
        // Returns step 44 whatever step is passed, and IsPossibleTutorStep accepts only 44.
        return 44;
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        switch (step)
        {
            case 44:
                return true;
        }
        return false;
    }

    // The tutorial's calls, passed to the slot machine view.
    private void OnInitWin(object sender, System.EventArgs e)
    {
        this.SendMessage("InitWin");
    }

    private void OnResetWin(object sender, System.EventArgs e)
    {
        this.SendMessage("ResetWin");
    }
}
