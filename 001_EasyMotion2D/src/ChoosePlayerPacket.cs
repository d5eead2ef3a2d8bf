/*
 * Sends the chosen player's id as a string field to the choose_player path, with model names user
 * and current_user.
 */
using System;

class ChoosePlayerPacket : Packet
{
    internal ChoosePlayerPacket(string id)
    {
        m_form.AddField("id", id);
    }
    

    override internal String GetAddUrl()
    {
        return "player/choose_player/";
    }

    override internal string GetModelName()
    {
        return "user;current_user";
    }
}
