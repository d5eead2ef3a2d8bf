/*
 * Holds the request for a page of the money rating and the bow mini-game screen. The screen loads
 * the GUIGameBow prefab and refuses generic screen changes and closes. Leaving while a round is
 * playing asks for confirmation, and a yes submits an empty score list for the current tournament.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

class RatingByMoneyPacket : Packet
{
    internal RatingByMoneyPacket(string periodType, int page, bool filterByLevel)
    {
        // The period and page are logged only when debug logging is on.
        if (World.UseDebugLog)
        {
            Debug.LogWarning(periodType + "  " + page);
        }
        m_form.AddField("period", periodType);
        m_form.AddIntField("page", page);

        // The level filter goes as 1 or 0. Period "week", page 2 and the filter on send
        // period=week, page=2, by_level=1.
        m_form.AddIntField("by_level", filterByLevel ? 1 : 0);
    }
    internal override string GetAddUrl()
    {
        return "info_board/rating_by_money/";
    }
    internal override string GetModelName()
    {
        return "rating_by_money";
    }
}

class BowScreen : ScreenBase
{
    public BowScreen()
    {
    }
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.game_bow;
        }
    }
    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }
    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }
    protected override bool IsContainsHelpBtn()
    {
        return false;
    }
    internal override bool CanSetScreen()
    {
        return false;
    }
    protected override void Back(object sender, EventArgs e)
    {
        // The confirmation appears only while the bow handler exists and reports isPlaying.
        // Otherwise Back goes straight to the previous screen.
        if (m_ScreenGameObject != null && m_ScreenGameObject.GetComponent<FairGameBowHandler>() != null && m_ScreenGameObject.GetComponent<FairGameBowHandler>().isPlaying)
        {
            WrapWndParams wrapWnd = new WrapWndParams(2111);
            wrapWnd.NoticeId = "ib_fairboy";
            wrapWnd.Caption = Locale.GetText(688);
            wrapWnd.text = Locale.GetText(2111);
            wrapWnd.sound = EDialogSound.ui_pop_up;
            wrapWnd.Buttons = new ArrayList();
            wrapWnd.Buttons.Add(EButton.Yes);
            wrapWnd.Buttons.Add(EButton.No);
            wrapWnd.Style = OnRemoveDlgClick;
            DialogManager.ShowDialogWindowNGUI(wrapWnd);
        }
        else
        {
            World.GoBackScreen();
        }

    }
    /// <summary>
    /// Yes submits an empty score list for FairGameBowHandler.tournamentId, then goes back. No
    /// leaves the game running. Both answers return true.
    /// </summary>
    bool OnRemoveDlgClick(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet packet = new SubmitScorePacket(FairGameBowHandler.tournamentId, new List<string>());
            ServerHandler.QueuePacket(packet);
            World.GoBackScreen();
        }
        return (true);
    }
    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        m_ScreenGameObject = World.LoadGuiObject("GUIGameBow", PanelNames.GetGameBow(), false);
    }
    internal override bool Close(EventHandler clb, bool exit)
    {
        return false;
    }
}
