/*
 * Builds a request with no fields to the tavern/cancel_quest/ path, with model names user and
 * current_user.
 */
using System;

class CancelQuestPacket : Packet
{
    internal CancelQuestPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "tavern/cancel_quest/";
    }

    override internal string GetModelName()
    {
        return "user;current_user";
    }
}
