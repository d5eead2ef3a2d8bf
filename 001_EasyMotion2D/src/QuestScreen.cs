/*
 * Quest screen that shows World.CurrentQuest and loads it from the server first when none is
 * cached. Init either shows the cached quest at once or queues CurrentQuestPacket with AngelLoaded
 * as the callback. Back drops suspicious_stranger from the screen history before going back, and
 * Close with exit set is routed through Back.
 */
using System;
using UnityEngine;

internal partial class QuestScreen : ScreenBase
{
    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.quest;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override bool CanSetScreen()
    {
        return false;
    }

    internal override bool IsPossibleScreenForDragonIntro()
    {
        return false;
    }

    protected override void Back(object sender, EventArgs e)
    {
        // The history entry is removed before GoBackScreen runs.
        World.RemoveScreenFromHistory(EScreenID.suspicious_stranger);
        World.GoBackScreen();
    }

    internal override bool Close(EventHandler clb, bool exit)
    {
        // With exit set, Close goes back instead and returns false; base.Close is skipped and clb
        // is not passed on.
        if (exit)
        {
            this.Back(null, null);
            return false;
        }
        return base.Close(clb, exit);
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back_chat);
        if (World.CurrentQuest != null)
        {
            this.ShowQuest();
        }
        else
        {
            Packet pc = new CurrentQuestPacket();
            ServerHandler.QueuePacket(pc, new EventHandler(this.AngelLoaded));
        }
    }

    protected override bool IsContainsBackBtn()
    {
        return true;
    }

    /// <summary>
    /// Loads the view of the current quest (QuestHandler reads World.CurrentQuest).
    /// </summary>
    private void ShowQuest()
    {
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIQuest", this.ScreenIDStr, false);
    }

    /// <summary>
    /// The server's current quest: it becomes World.CurrentQuest and is shown. Without one there is
    /// nothing to show and the player goes back.
    /// </summary>
    private void AngelLoaded(object sender, EventArgs e)
    {
        // The reply can arrive after the player has moved to another screen; it is then dropped,
        // so World.CurrentQuest is not set and no view loads over the other screen.
        if (ScreenHandler.currentScreen != this)
        {
            return;
        }
        // The reply data arrives as sender; anything other than a string-keyed dictionary, null
        // included, leads back.
        if (sender is System.Collections.Generic.Dictionary<string, object>)
        {
            World.CurrentQuest = new QuestInfo((System.Collections.Generic.Dictionary<string, object>)sender);
            this.ShowQuest();
        }
        else
        {
            this.Back(null, null);
        }
    }
}
