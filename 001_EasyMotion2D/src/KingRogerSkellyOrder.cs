/*
 * Holds a friendship confirmation that sends the other player's id as "from", and a navigator. The
 * navigator marks the mansion as the screen behind a dialog, then calls its handler at once,
 * throwing if it is null.
 */
using System;
using UnityEngine;

class ConfirmFriendshipPacket : Packet
{
    internal ConfirmFriendshipPacket(int id)
    {
        m_form.AddIntField("from", id);
    }
    internal override string GetAddUrl()
    {
        return "player/confirm_friendship/";
    }
    internal override string GetModelName()
    {
        return "current_user";
    }
}
class MansionNavigator
{
    internal MansionNavigator(EventHandler evnt, string point_name, EventHandler eh)
    {
        World.ScreenBeforeDialog = EScreenID.mansion;
        eh(null, null);
    }
}
