/*
 * Maps a dialog button kind to its colors and optional icon. Every call builds a new
 * DialogButtonStyle, so callers may change the result freely, and kinds not listed in the switch
 * keep that style's default values.
 */
using UnityEngine;

namespace GUIJalrizo
{
    public static class DialogButtonManager
    {
        public static DialogButtonStyle GetButtonStyle(EButton but)
        {
            DialogButtonStyle a = new DialogButtonStyle();
            switch (but)
            {
                case EButton.Back:
                    // Color32 channels are bytes from 0 to 255 and convert implicitly to Color,
                    // e.g. 204 becomes 0.8.
                    a.ButtonColorNormal = new Color32(0, 110, 204, 255);
                    a.ButtonColorPressed = new Color32(6, 107, 194, 255);
                    a.TextColor = Color.white;
                    break;
                case EButton.Brag:
                    a.ButtonColorNormal = Color.green;
                    a.TextColor = Color.white;
                    // Only the brag button sets an icon name.
                    a.m_IconName = "iob_brag";
                    break;
                case EButton.Ok:
                    a.TextColor = Color.white;
                    a.ButtonColorPressed = new Color32(145, 0, 0, 255);
                    a.ButtonColorPressed = new Color32(255, 0, 0, 255);
                    break;
                case EButton.Ok_Green:
                    a.ButtonColorNormal = Color.green;
                    a.ButtonColorPressed = Color.green;
                    a.TextColor = Color.white;
                    break;
                case EButton.Invite:
                    a.ButtonColorNormal = Color.green;
                    a.ButtonColorPressed = new Color32(0, 200, 0, 255);
                    a.TextColor = Color.white;
                    break;
                case EButton.Spin:
                    a.ButtonColorNormal = Color.green;
                    a.TextColor = Color.white;
                    break;
                case EButton.ReNew:
                    a.ButtonColorNormal = Color.red;
                    a.ButtonColorNormal = new Color32(145, 0, 0, 255);
                    a.TextColor = Color.white;
                    break;
            }

            return a;
        }
    }
}
