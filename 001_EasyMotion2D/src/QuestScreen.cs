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
        World.RemoveScreenFromHistory(EScreenID.suspicious_stranger);
        World.GoBackScreen();
    }

    internal override bool Close(EventHandler clb, bool exit)
    {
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
}
