/*
 * Stores a handler, a rectangle and a click position; its Activate and DeActivate do nothing.
 */
using System;
using UnityEngine;

internal partial class RectClickListener : ListenerBase
{
    private EventHandler m_Handler;

    private Rect m_Rect;

    private Vector2 m_ClickPos;

    internal RectClickListener(EventHandler _tmp, Rect _rc)
    {
        this.m_ClickPos = Vector2.zero;
        this.m_Handler = _tmp;
        this.m_Rect = _rc;
    }

    internal override void Activate()
    {
    }

    internal override void DeActivate()
    {
    }
}
