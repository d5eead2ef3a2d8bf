/*
 * Dragon screen whose Init runs a chain of checks and loads the GUIDragonOpt panel only when they
 * all pass. An unfinished dragon timer turns DragonMapHandler off and returns. A timer below the
 * limit goes back and turns it off. A refused launch sends the player to the village screen. The
 * static IsDragonOptShown flag is set when the panel loads and cleared in OnDestroy. Back works
 * only while DragonMapHandler.IsShotIdle() is true.
 */
using System;
using UnityEngine;

class DragonScreen : ScreenBase
{
    /// <summary>
    /// Set in Init just before the options panel loads, and reset in OnDestroy.
    /// </summary>
    internal static bool IsDragonOptShown;

    public DragonScreen()
    {
    }

    static DragonScreen()
    {
    }

    internal override EScreenID ScreenID
    {
        get { return EScreenID.game_dragon; }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return 0;
    }

    protected override void Back(object sender, EventArgs e)
    {
        // IsUseDeviceBackBtn returns DragonMapHandler.IsShotIdle(), so back is ignored while that
        // is false.
        if (this.IsUseDeviceBackBtn())
        {
            World.GoBackScreen();
        }
    }

    internal override bool IsUseDeviceBackBtn()
    {
        return DragonMapHandler.IsShotIdle();
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal void DragonAway()
    {
        m_ScreenGameObject.SendMessage("DragonAway");
    }

    internal override void Init(object state)
    {
        // The dragon notification is emitted before any check, so it fires even when Init returns
        // early.
        World.GetCharacter().EmitNotification(ENotificationType.dragon);

        // FinishedTimer is called with false; while the timer is not finished, nothing is loaded
        // and m_ScreenGameObject keeps its previous value.
        if (!World.Instance.TimerService.FinishedTimer(ETimer.dragon_timer, false))
        {
            DragonMapHandler.IsActive = false;
            return;
        }

        if (World.IsDragonTimerBelowLimit())
        {
            World.GoBackScreen();
            DragonMapHandler.IsActive = false;
            return;
        }

        WarningKind state_ = WarningKind.invalid;
        // The warning kind from the out parameter is not read here; any refusal leads to the
        // village screen.
        if (!DragonMapHandler.CheckLaunchAllowed(out state_))
        {
            World.ShowScreen(EScreenID.village);
            return;
        }

        // If the world is not available, the flag stays unset and no panel is loaded.
        if (World.IsAvailable())
        { 
            // снятие старых диалогов
            IsDragonOptShown = true;
            World.UpdateWindowState(ViewVisibilityMode.back);
            m_ScreenGameObject = World.LoadGuiObject("GUIDragonOpt", PanelNames.DragonOptPanel(), false);
        }
    }

    private void OnGlobalBackClick()
    {
        if (IsUseDeviceBackBtn())
            OnBackClick(null, null);
    }

    internal override bool IsPossibleLongBack()
    {
        return false;
    }

    protected override void OnDestroy()
    {
        // The flag is cleared before the panel object is destroyed.
        IsDragonOptShown = false;
        GameObject.Destroy(m_ScreenGameObject);
    }
}
