/*
 * Requests a quest skip with no fields; it names two fight log models.
 */
using System;

class SkipQuestPacket : Packet
{
    internal SkipQuestPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "tavern/skip_quest/";
    }

    override internal string GetModelName()
    {
        return "fight_log;fightlog";
    }
}
