/*
 * Player and account requests, each a Packet subclass. Each fills form fields in its constructor
 * and overrides the URL path, and some also override the model names, spinner, screen id or event
 * behaviour. The badge-drop and shroom-purchase requests set no model name.
 */
using System;

class SetIosTokenPacket : Packet
{
    internal SetIosTokenPacket(string token)
    {
        m_form.AddField("token", token);
    }

    override internal String GetAddUrl()
    {
        return "player/set_ios_token/";
    }

    override internal string GetModelName()
    {
        return "token_is_set";
    }
}

class DropIosBadgePacket : Packet
{
    internal DropIosBadgePacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "player/drop_ios_badge";
    }
}

class LastBundleVersionPacket : Packet
{
    internal LastBundleVersionPacket()
    {
        // Always reports the 800x480 screen type, sent as the enum name produced by ToString().
        m_form.AddField("resolution", EScreenTypes.screen800x480.ToString());
    }

    override internal String GetAddUrl()
    {
        return "get_last_bundle_version/";
    }

    override internal string GetModelName()
    {
        return "list_bundles";
    }

    override internal bool IsSendSpinner()
    {
        return false;
    }
}

class GetItemPacket : Packet
{
    internal GetItemPacket(string itemId)
    {
        m_form.AddField("id", itemId);
    }

    /// <summary>
    /// Item lookups turn the spinner off, as do the bundle version and mansion requests.
    /// </summary>
    override internal bool IsSendSpinner()
    {
        return false;
    }

    override internal String GetAddUrl()
    {
        return "player/get_item/";
    }

    override internal string GetModelName()
    {
        return "user_item";
    }
}

class RestoreKarmaPacket : Packet
{
    internal RestoreKarmaPacket(int count)
    {
        // The count is sent as decimal text through AddField, not AddIntField.
        m_form.AddField("count", count.ToString());
    }

    /// <summary>
    /// Like the close-activity request, this one does not send the screen id.
    /// </summary>
    protected override bool IsSendScreenId()
    {
        return false;
    }

    override internal String GetAddUrl()
    {
        return "player/restore_karma/";
    }

    override internal string GetModelName()
    {
        return "user;current_user";
    }
}

class FriendsEventsPacket : Packet
{
    public FriendsEventsPacket()
    {
    }

    /// <summary>
    /// Overridden to return true; no other packet in this file does so.
    /// </summary>
    override internal bool EventCallAllways()
    {
        return true;
    }

    override internal String GetAddUrl()
    {
        return "info_board/friends_events/";
    }

    override internal string GetModelName()
    {
        return "friends_events";
    }
}

class MansionIndexPacket : Packet
{
    internal MansionIndexPacket(string user_id)
    {
        m_form.AddField("id", user_id);
    }

    /// <summary>
    /// With no user id, the request carries no fields.
    /// </summary>
    internal MansionIndexPacket()
    {
    }

    override internal bool IsSendSpinner()
    {
        return false;
    }

    override internal String GetAddUrl()
    {
        return "mansion/index/";
    }

    override internal string GetModelName()
    {
        // Two model names, userbuildings and mansion, separated by a semicolon.
        return "userbuildings;mansion";
    }
}

class BuyShroomsMgatesPacket : Packet
{
    public BuyShroomsMgatesPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "buy_shrooms_mgates/";
    }
}
