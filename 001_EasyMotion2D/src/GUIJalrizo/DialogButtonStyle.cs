/*
 * Holds the colors, text alignment and icon name for a dialog button; new instances start red when
 * normal and pressed, with white, centered text.
 */
using UnityEngine;

namespace GUIJalrizo
{
    /// <summary>
    /// 对话框按钮样式
    /// </summary>
    public class DialogButtonStyle
    {
        public Color ButtonColorNormal;
        public Color ButtonColorPressed;
        public Color TextColor;
        public TextAnchor TextAnchor;
        /// <summary>
        /// The constructor leaves this unset, so it stays null until assigned.
        /// </summary>
        public string m_IconName;

        public DialogButtonStyle()
        {
            ButtonColorNormal = Color.red;
            ButtonColorPressed = Color.red;
            TextColor = Color.white;
            TextAnchor = TextAnchor.MiddleCenter;
        }
    }
}
