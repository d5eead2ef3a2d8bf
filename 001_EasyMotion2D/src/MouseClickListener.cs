/*
 * Calls a handler when a click lands inside a rectangle given in screen coordinates with the
 * origin at the top left.
 */
using System;
using UnityEngine;

internal partial class MouseClickListener : ListenerBase
{
    private EventHandler m_Handler;
    private Rect m_Rect;
    private Vector2 m_ClickPos;

    private MouseClickListener(EventHandler _tmp, Rect _rc)
    {
        this.m_ClickPos = Vector2.zero;
        this.m_Handler = _tmp;
        this.m_Rect = _rc;
    }

    private void OnClick(object sender, EventArgs e)
    {
        this.m_ClickPos.x = Input.mousePosition.x;
        // Input.mousePosition counts y up from the bottom, so y is flipped: at a screen height of
        // 480, y 100 becomes 380.
        this.m_ClickPos.y = (float)Screen.height - Input.mousePosition.y;
        if (this.m_Rect.Contains(this.m_ClickPos))
        {
            // The handler gets null for both sender and arguments.
            this.m_Handler(null, null);
        }
    }

    internal override void Activate()
    {
    }

    internal override void DeActivate()
    {
    }
}
