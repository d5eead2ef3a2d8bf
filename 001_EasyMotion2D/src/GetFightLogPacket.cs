/*
 * Requests a fight log by string id from the v1 fight path. When World.UseDebugLog is set, it also
 * logs the id as a warning.
 */
using System;
using UnityEngine;

class GetFightLogPacket : Packet
{
    internal GetFightLogPacket(String figthID)
    {
        if (World.UseDebugLog)
            UnityEngine.Debug.LogWarning("PacketGetFightLog ID = " + figthID);
        m_form.AddField("id", figthID);
    }

    override internal String GetAddUrl()
    {
        return "v1/fight/get_log/";
    }

    override internal string GetModelName()
    {
        return "fight_log";
    }
}
