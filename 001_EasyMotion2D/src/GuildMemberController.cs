/*
 * Turns a server member dictionary into a GuildMember. Only fields whose keys are present are set,
 * and the others keep the constructor defaults; each present value must already have the type it
 * is cast to.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMemberController
{	
    public static GuildMember ParseGuildMember(Dictionary<string, object> tbl)
    {	
        GuildMember member = new GuildMember();

        if (tbl.ContainsKey("name"))
        {
            member.name = (string)tbl["name"];
        }
        if (tbl.ContainsKey("is_online"))
        {
            member.isOnline = (bool)tbl["is_online"];
        }

        if (tbl.ContainsKey("id"))
        {
            member.id = (int)tbl["id"];
        }

        if (tbl.ContainsKey("level"))
        {
            member.level = (int)tbl["level"];
        }

        int id = 0;
        if (tbl.ContainsKey("position"))
        {
            //2 - lider
            //1 - vice-lider
            //0 - member
            id = (int)tbl["position"];
        }

        // Out-of-range positions are clamped before the enum cast: 5 becomes 2, -1 becomes 0, and
        // a missing key stays 0.
        id = Mathf.Clamp(id, 0, 2);
        member.status = (EGuildMemberStatus)id;
        return member;
    }
}
