/*
 * Tutorial action that covers the screen with a dimming texture and waits for the player to
 * confirm. Init subscribes to dialog changes, clears the current screen's front-window flag and
 * brings the step's element forward. It then builds the texture, hooks the click of the element
 * named by WaitEvent if there is one, and calls StartDone. A click on that element or a dialog
 * change calls ResetLocks, which sets m_Stop. Stop then removes the subscription, restores the
 * front flag and notifies listeners.
 */
using System;
using System.Linq;
using UnityEngine;


internal class ConfirmActionTutorial : TBaseAction
{
    private Texture2D m_Texture;
    //-------------------------------------------------------------------------
    protected override void Init(ElementTutorial et)
    {
        ScreenBase.m_ShowsDlgChanged += WhyClose;
        World.GetCurrentScreenBase().m_WndFront = false;
        BringToFront(et);
        // The rect is empty, so Contains is false for every pixel and the whole texture gets
        // ALPHA_SHADOW alpha.
        var unbounds = new Rect();
        m_Texture = new Texture2D((int)World.BaseWindowRect.width, (int)World.BaseWindowRect.height, TextureFormat.ARGB32, false);
        m_Texture.name = "TConfirmAction";

        var color = new Color(0, 0, 0, 0);
        for (int i = 0; i < m_Texture.height; i++)
        {
            for (int j = 0; j < m_Texture.width; j++)
            {
                if (!unbounds.Contains(new Vector2(j, Screen.height - i)))
                    color.a = ALPHA_SHADOW;
                else
                    color.a = 0;
                m_Texture.SetPixel(j, i, color);
            }
        }
        m_Texture.Apply();

        // With an empty WaitEvent no click is hooked, and only a dialog change ends the step.
        if (m_et.WaitEvent != string.Empty)
        {
            ObjectPair elem_desc = new ObjectPair();
            elem_desc.First = null;
            elem_desc.Second = null;
            var elem = World.GetCurrentScreenBase().GetCallBackWrap(m_et.WaitEvent);
            elem.ClickHandler = new GUIJalrizo.ElementBase.ClickEventDelegate(OnStopStepTutorEx);
            elem.Tag = elem_desc;
        }
        StartDone();
    }
    private void OnStopStepTutorEx(object sender, EventArgs e)
    {
        ResetLocks();
    }
    /// <summary>
    /// A dialog was shown over the step or closed: the confirmation is over and the step ends.
    /// </summary>
    private void WhyClose(object sender, EventArgs e)
    {
        ResetLocks();
    }
    //-------------------------------------------------------------------------
    protected override void Stop()
    {
        // m_ShowsDlgChanged is static, so without this unsubscribe a finished action would keep
        // receiving dialog changes.
        ScreenBase.m_ShowsDlgChanged -= WhyClose;
        World.GetCurrentScreenBase().m_WndFront = true;
        Notify(null, null);
    }
    //-------------------------------------------------------------------------
    internal override void ResetLocks()
    {
        m_Stop = true;
    }
    //-------------------------------------------------------------------------
}
