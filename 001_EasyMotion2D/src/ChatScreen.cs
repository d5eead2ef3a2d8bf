/*
 * Opens the chat view and, while it is open, asks for chat and guild chat refreshes every 12
 * seconds through a background timer. Init loads the view and starts the timer, each tick only
 * raises two static flags, and OnDestroy unhooks and stops the timer before destroying the view.
 */
using System;
using System.Timers;
using UnityEngine;

internal class ChatScreen : ScreenBase
{
    private Timer m_RefreshTimer;

    private ChatHandler m_ChatHandler;

    internal override bool IsUseTransition
    {
        get
        {
            return false;
        }
    }

    protected override bool IsContainsHelpBtn()
    {
        return false;
    }

    internal override bool IsSendBlank()
    {
        return false;
    }

    internal override EScreenID ScreenID
    {
        get
        {
            return EScreenID.chat;
        }
    }

    internal override int GetStartStepTutorial(int step)
    {
        return -1;
    }

    internal override bool IsPossibleLongBack()
    {
        return false;
    }

    protected override bool IsContainsBackBtn()
    {
        return true;
    }

    internal override void Init(object state)
    {
        World.UpdateWindowState(ViewVisibilityMode.back);
        this.m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIChat", PanelNames.blp(), false);
        // 12000 ms; AutoReset keeps its default of true, so the timer fires again and again until
        // it is stopped.
        this.m_RefreshTimer = new Timer(12000.0);
        this.m_RefreshTimer.Elapsed += new ElapsedEventHandler(this.OnTimeElasped);
        this.m_RefreshTimer.Start();
    }

    /// <summary>
    /// The timer has no SynchronizingObject, so this runs on a thread-pool thread; it touches only
    /// static flags and no Unity objects.
    /// </summary>
    public void OnTimeElasped(object sender, ElapsedEventArgs e)
    {
        ChatHandler.needsRefresh = true;
        GuildChatHandler.pendingRefresh = true;
    }

    protected override void OnDestroy()
    {
        // Guards against destruction before Init has created the timer.
        if (this.m_RefreshTimer != null)
        {
            this.m_RefreshTimer.Elapsed -= new ElapsedEventHandler(this.OnTimeElasped);
            this.m_RefreshTimer.Stop();
        }
        UnityEngine.Object.Destroy(this.m_ScreenGameObject);
    }
}
