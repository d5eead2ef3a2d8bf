/*
 * Starts a tavern quest by integer id, with model names fade_message, current_user and user.
 */
using System;

class StartQuestPacket : Packet
{
    internal StartQuestPacket(Int32 idQuest)
    {
        m_form.AddIntField("id", idQuest);
    }

    override internal String GetAddUrl()
    {
        return "tavern/start_quest/";
    }

    override internal string GetModelName()
    {
        return "fade_message;current_user;user";
    }
}
