/*
 * Small holder classes with public or internal fields and no logic beyond constructor defaults.
 * Several start from set values: the last host is invalid, the click index and selection index are
 * -1, and the text is empty.
 */
using System;
using UnityEngine;

class UploadResultHolder
{
    internal System.Net.UploadValuesCompletedEventArgs UploadArgs;

    public UploadResultHolder()
    {
    }
}

class HostSwitchState
{
    public HostSwitchState.ETryHost m_LastHost;
    /// <summary>
    /// Only m_LastHost is set in the constructor, so m_CurrHost starts at the enum default 0, which
    /// is russian.
    /// </summary>
    public HostSwitchState.ETryHost m_CurrHost;

    public HostSwitchState()
    {
        m_LastHost = HostSwitchState.ETryHost.invalid;
    }

    public enum ETryHost
    {
        russian = 0,
        english = 1,
        invalid = 2,
    }
}

class StateFlags
{
    internal bool IsActive;

    public StateFlags()
    {
    }
}

class DoubleClickState
{
    public const float TIME_DBL_CLICK = 1.5f;

    internal float LastClickTime;
    internal int LastClickIndex;
    internal ItemContainer ClickTarget;

    internal DoubleClickState()
    {
        LastClickIndex = -1;
        // LastClickTime starts at Unity's current Time.time, not at zero, and LastClickIndex at
        // -1.
        LastClickTime = Time.time;
    }
}

class ItemSlotInfo
{
    internal ItemHandler Item;
    internal InventorySlotPair OwnerHandler;

    public ItemSlotInfo()
    {
    }
}

class StringHolder
{
    internal string Text;

    public StringHolder()
    {
        Text = string.Empty;
    }
}

class PositionedLocation
{
    public int position;
    public IngredientRequirement location;

    public PositionedLocation(int pos, IngredientRequirement loc)
    {
        position = pos;
        location = loc;
    }
}

class EmptyEventArgs : EventArgs
{
    public EmptyEventArgs()
    {
    }
}

class ExistenceInfo
{
    public bool is_exist;

    public ExistenceInfo()
    {
    }
}
