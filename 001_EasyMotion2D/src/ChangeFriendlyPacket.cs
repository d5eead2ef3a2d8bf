/*
 * Sends the friendly choice to the change_is_friendly path, encoding true as 1 and false as 0 in
 * the opt field.
 */
using System;

class ChangeFriendlyPacket : Packet
{
    internal ChangeFriendlyPacket(bool _addToFriends)
    {
        m_form.AddIntField("opt", _addToFriends ? 1 : 0);
    }

    override internal String GetAddUrl()
    {
        return "player/change_is_friendly/";
    }

    override internal string GetModelName()
    {
        return "user";
    }
}
