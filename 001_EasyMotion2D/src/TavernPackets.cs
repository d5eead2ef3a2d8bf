/*
 * Two requests with no fields: the tavern bartender, and the gambling slot machine index, each
 * with its own model name.
 */
using System;

class BartenderPacket : Packet
{
    internal BartenderPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "tavern/bartender/";
    }

    override internal string GetModelName()
    {
        return "bartender";
    }
}

class SlotMachineIndexPacket : Packet
{
    internal SlotMachineIndexPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "gambling/slot_machine_index/";
    }

    override internal string GetModelName()
    {
        return "slot_machine";
    }
}
