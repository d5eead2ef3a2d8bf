/*
 * Shifts this transform once, on Awake, to keep it anchored when the UI root is not 480 units
 * high: a bottom anchor moves by (480 − manualHeight) / 2 and a top anchor by the opposite, e.g.
 * manualHeight 600 moves a bottom item 60 down.
 */
using UnityEngine;

public class GUIAnchor : MonoBehaviour
{
    public EGUIAnchorHirizontal horizontalAnchor;
    public EGUIAnchorVertical verticalAnchor;

    private void Awake()
    {
        Vector3 a = transform.localPosition;
        if (World.GetUIRootObject().GetComponent<UIRoot>().manualHeight != 480f)
        {
            switch (verticalAnchor)
            {
                case EGUIAnchorVertical.bottom:
                    a.y += (480f - World.GetUIRootObject().GetComponent<UIRoot>().manualHeight) / 2f;
                    break;
                case EGUIAnchorVertical.top:
                    a.y -= (480f - World.GetUIRootObject().GetComponent<UIRoot>().manualHeight) / 2f;
                    break;
            }
        }
        else
        {
            switch (horizontalAnchor)
            {
                // At height 480 the horizontal anchors move by (800 − 480 / Screen.height × 800) /
                // 2, e.g. a 600-pixel screen gives 80.
                case EGUIAnchorHirizontal.left:
                    a.x += ((800f - (480f / Screen.height * 800f)) / 2f);
                    break;
                case EGUIAnchorHirizontal.right:
                    a.x -= ((800f - (480f / Screen.height * 800f)) / 2f);
                    break;
            }
        }
        transform.localPosition = a;
    }
}
