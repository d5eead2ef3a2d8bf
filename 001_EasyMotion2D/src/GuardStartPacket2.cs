/*
 * Request whose URL part is guard/start/ and whose models are current_user and user; the
 * constructor keeps none of its arguments.
 */
using System;

internal class GuardStartPacket2 : Packet
{
    internal GuardStartPacket2(int fieldType, int periodType, int page)
    {
    }

    internal override String GetAddUrl()
    {
        return "guard/start/";
    }

    internal override String GetModelName()
    {
        return "current_user;user";
    }
}
