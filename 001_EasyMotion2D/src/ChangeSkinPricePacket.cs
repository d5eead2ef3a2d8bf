/*
 * Builds a request with no fields to the change_skin_price path, whose only model name is price.
 */
using System;

class ChangeSkinPricePacket : Packet
{
    internal ChangeSkinPricePacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "player/change_skin_price/";
    }

    override internal string GetModelName()
    {
        return "price";
    }
}
