/*
 * Posts a close_activity request with no fields, and overrides IsSendScreenId to return false.
 */
using System;

class CloseActivityPacket : Packet
{
    public CloseActivityPacket()
    {
    }

    protected override bool IsSendScreenId()
    {
        return false;
    }

    override internal String GetAddUrl()
    {
        return "player/close_activity/";
    }
}
