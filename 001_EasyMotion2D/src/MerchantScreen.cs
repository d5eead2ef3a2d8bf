/*
 * Screen for the merchant. Init sets the HUD mode, registers the OnSwitchTabSkills call, loads the
 * GUIMerchant object and initializes its MerchantHandler. Screen-change checks, tab switches, back
 * and closing are then forwarded to that handler or object. Tutorial steps 4, 5 and 6 are allowed
 * here.
 */
using System;
using UnityEngine;

internal partial class MerchantScreen : ScreenBase
{
    internal override bool IsPossibleLongBack()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.merchant;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        // The step argument is ignored; the tutorial always starts at step 4 on this screen.
        return 4;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        return merchantHandler.IsPossibleChangeScreen(screen, onlycheck);
    }

    internal override void Sleep()
    {
        base.Sleep();
        // Dialog 83 is removed on sleep only during the first launch.
        if (World.IsFirstLaunch) {
            DialogManager.RemoveDialog(83);
        }
    }

    protected override bool IsPossibleTutorStep(int step)
    {
        switch (step)
        {
            case 4:
            {
                return true;
            }
            case 5:
            {
                return true;
            }
            case 6:
            {
                return true;
            }
            default:
            {
                return false;
            }
        }
    }

    internal override void Init(object state)
    {
        if (World.GetCharacter() != null)
        {
            // If m_Char is active the HUD goes to tutor mode, else to back mode; nothing changes
            // when there is no character.
            if (m_Char.IsActive())
            {
                World.GetCharacter().SetHudState(ViewVisibilityMode.tutor);
            }
            else
            {
                World.GetCharacter().SetHudState(ViewVisibilityMode.back);
            }
        }

        m_CallFuncs.Add("OnSwitchTabSkills", OnSwitchTabSkills);
        // The GUIMerchant object is loaded under the shop screen name, and merchantHandler is only
        // set once this load has run.
        m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIMerchant", PanelNames.bno(), false);
        merchantHandler = m_ScreenGameObject.GetComponent<MerchantHandler>();
        merchantHandler.Init();
    }

    private void OnSwitchTabSkills(object sender, EventArgs e)
    {
        if (merchantHandler != null) {
            // The tab switch reaches the handler as a Unity message, so any OnSwitchTabSkills
            // method on its object receives it.
            merchantHandler.SendMessage("OnSwitchTabSkills");
        }
    }

    protected override void Back(object sender, EventArgs eventData)
    {
        // Back is forwarded to the loaded GUI object as an OnBack message.
        m_ScreenGameObject.SendMessage("OnBack");
    }

    internal override bool Close(EventHandler clb, bool exit)
    {
        // With a handler present, this returns false and leaves the close to
        // MerchantHandler.OnClose with the callback. With no handler it returns true.
        if (merchantHandler != null) {
            merchantHandler.OnClose(clb);
            return false;
        }
        return true;
    }

    internal override void OnEscapeClick()
    {
        base.OnEscapeClick();
        // Escape also sends a dragged item straight back to its slot and clears the drag.
        if (SlotHandler.curDraggedItem != null)
        {
            SlotHandler.curDraggedItem.ReturnToHomeQuick();
            SlotHandler.curDraggedItem = null;
        }
    }

    private MerchantHandler merchantHandler;
}
