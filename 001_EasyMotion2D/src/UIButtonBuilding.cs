/*
 * Turns one chosen input event on this object into a request to a screen handler. Each callback
 * checks that the component is enabled and that the event matches trigger. Send then messages
 * ShowUpdateWnd with a ScreenLabelInfo holding ScreenID and row -1, and deactivates the arrow's
 * whole hierarchy.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Building")]
public class UIButtonBuilding : MonoBehaviour
{

    /// <summary>
    /// Which event will trigger the notification.
    /// </summary>

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }

    [SerializeField]
    public EScreenID ScreenID;

    [SerializeField]
    Transform m_ScreenHandler;

    /// <summary>
    /// Arrow which points at the building.
    /// </summary>
    [SerializeField]
    Transform m_ArrowHandler;

    public Trigger trigger = Trigger.OnClick;

    bool mStarted = false;
    bool mHighlighted = false;

    void Start() { mStarted = true; }

    void OnEnable()
    {
        // When re-enabled after Start while last seen highlighted, the current hover state is fed
        // back in. A pointer that left while disabled can therefore still fire a mouse-out
        // trigger.
        if (mStarted && mHighlighted) OnHover(UIBaseCamera.IsHighlighted(gameObject));
    }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
            // Recorded only while enabled, because a disabled component ignores hover events.
            mHighlighted = isOver;
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
        }
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick) Send();
    }
    void Send()
    {
        if (m_ScreenHandler != null)
        {
            ScreenLabelInfo ibw = new ScreenLabelInfo();
            ibw.Row = -1;
            ibw.Screen = ScreenID;

            // SendMessage calls every method named ShowUpdateWnd on the handler's GameObject,
            // passing ibw as the argument.
            m_ScreenHandler.SendMessage("ShowUpdateWnd", ibw);
        }

        if (m_ArrowHandler != null)
        {
            TransformTools.SetActiveRecursively(m_ArrowHandler.gameObject, false);
        }
    }
}
