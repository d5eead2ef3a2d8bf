/*
 * Tutorial step that waits for a named GUI event or a screen change. Init builds a 1x1 shadow
 * texture. When WaitEvent is non-empty, Init points the current screen's click binding for that
 * event at a handler that sets m_Stop. When the screen has no such binding, it queues an
 * EndTutorialPacket instead. A step with WaitScreen starts waiting on the first back-requested
 * callback; otherwise it starts at once. Stop notifies and unregisters that callback.
 */
using System;
using UnityEngine;

internal partial class WaitEventAction : TBaseAction
{
    private Texture2D shadowTexture;

    /// <summary>
    /// Set once waiting has begun, so the arrows are not initialised twice.
    /// </summary>
    private bool isWaiting;

    public WaitEventAction()
        : base()
    {
    }

    protected override void Init(ElementTutorial et)
    {
        this.m_et = et;
        // A single pixel of black at alpha ALPHA_SHADOW.
        this.shadowTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        this.shadowTexture.name = "TEventWait";
        this.shadowTexture.SetPixel(0, 0, new UnityEngine.Color(0f, 0f, 0f, ALPHA_SHADOW));
        this.shadowTexture.Apply();
        if (this.m_et.WaitEvent != string.Empty)
        {
            ObjectPair pair = new ObjectPair();
            pair.First = null;
            pair.Second = null;
            ClickBinding binding = World.GetCurrentScreenBase().GetCallBackWrap(this.m_et.WaitEvent);
            if (binding != null)
            {
                binding.ClickHandler = new GUIJalrizo.ElementBase.ClickEventDelegate(this.OnStopStepTutorEx);
                // The tag is a pair with both members null.
                binding.Tag = pair;
            }
            else
            {
                // No binding is found for the event name, so the tutorial end is queued; the step
                // itself goes on to the wait set-up below.
                ServerHandler.QueuePacket(new EndTutorialPacket(), null);
            }
        }
        if (et.WaitScreen)
        {
            World.AddBackRequested(new EventHandler(this.OnScreenChanged));
        }
        else
        {
            this.StartWaiting();
            this.StartDone();
        }
    }

    private void OnStopStepTutorEx(object sender, EventArgs e)
    {
        this.m_Stop = true;
    }

    /// <summary>
    /// A screen has been shown: the step starts waiting on it, once.
    /// </summary>
    private void OnScreenChanged(object sender, EventArgs e)
    {
        // Later back-requested callbacks are ignored once the wait has started.
        if (this.isWaiting)
        {
            return;
        }
        this.StartWaiting();
        this.StartDone();
    }

    /// <summary>
    /// Starts the wait for the event, with the step's arrows on their targets.
    /// </summary>
    private void StartWaiting()
    {
        this.isWaiting = true;
        this.TutorialArrowsInit();
    }

    protected override void Stop()
    {
        this.Notify(null, null);
        World.RemoveBackRequested(new EventHandler(this.OnScreenChanged));
    }

    internal override void ResetLocks()
    {
        // This only raises m_Stop; no other state is undone.
        this.m_Stop = true;
    }
}
