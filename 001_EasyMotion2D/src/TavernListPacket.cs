/*
 * Requests the tavern quest list with no fields, under model name quests.
 */
using System;

class TavernListPacket : Packet
{
    internal TavernListPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "tavern/list/";
    }

    override internal string GetModelName()
    {
        return "quests";
    }
}
