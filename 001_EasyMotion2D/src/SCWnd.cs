/*
 * Shows a GUI tooltip only after it has stayed unchanged for a delay. OnGUI restarts a one-second
 * countdown whenever GUI.tooltip turns into a new non-empty text. UpdateToolTip counts down by
 * frame time and stops at zero. The label is drawn once the countdown reaches zero.
 */
using UnityEngine;

[System.Serializable]
abstract class SCWnd
{
    private string LastToolTip;
    private float m_time_start_tooltip;
    private float m_elasped_time_start_tooltip;
    private bool m_bToolTipShow;

    public SCWnd()
    {
        LastToolTip = string.Empty;
        m_time_start_tooltip = 1;
    }

    internal abstract void Init(System.EventArgs obj);

    internal abstract void Update();

    internal virtual void OnGUI()
    {
        if (GUI.tooltip != string.Empty && GUI.tooltip != LastToolTip)
        {
            m_bToolTipShow = true;
            // Rearms the countdown from the start delay, so UpdateToolTip must run each frame
            // before the label can appear.
            m_elasped_time_start_tooltip = m_time_start_tooltip;
            LastToolTip = GUI.tooltip;
        }
        if (m_bToolTipShow && m_elasped_time_start_tooltip == 0)
        {
            int x = (int)Input.mousePosition.x;
            // Input.mousePosition measures from the bottom-left of the screen and GUI from the
            // top-left, so y is flipped. The label sits 20 px below the cursor, or 20 px above it
            // when that would reach the bottom edge.
            int y = Screen.height - (int)Input.mousePosition.y;
            int sign = 20;
            if (y + sign >= Screen.height)
            {
                sign = sign * -1;
            }
            y += sign;
            GUI.Label(new Rect(x, y, 100f, 100f), GUI.tooltip);
        }
    }

    public void UpdateToolTip()
    {
        if (m_elasped_time_start_tooltip > 0)
        {
            m_elasped_time_start_tooltip -= Time.deltaTime;
            if (m_elasped_time_start_tooltip < 0)
            {
                m_elasped_time_start_tooltip = 0;
            }
        }
    }

    internal abstract Rect GetWindowRect();
}
