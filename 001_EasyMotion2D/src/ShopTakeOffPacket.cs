/*
 * Sends item ids, comma-separated in one ids field, to the v1 shop take_off path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class ShopTakeOffPacket : Packet
{
    internal ShopTakeOffPacket(List<Item> lst)
    {
        string str = string.Empty;
        for (int i = 0; i < lst.Count; i++)
        {
            // Null items are not skipped here; reading .id on a null entry throws.
            str += lst[i].id;
            if (i < lst.Count - 1)
                str += ",";
        }
        m_form.AddField("ids", str);
        // The id list is logged after it is added to the form, only when debug logging is on.
        if (World.UseDebugLog)
            UnityEngine.Debug.Log(" ---------------------PacketTakeOff " + str);
    }

    internal ShopTakeOffPacket(List<String> lst)
    {
        String str = String.Empty;
        for (Int32 i = 0; i < lst.Count; i++)
        {
            // Strings are joined as given; for example, ["a", "b"] gives "a,b".
            str += lst[i];
            if (i < lst.Count - 1)
                str += ",";
        }

        m_form.AddField("ids", str);
    }

    override internal String GetAddUrl()
    {
        return "v1/shop/take_off/";
    }

    override internal string GetModelName()
    {
        return "current_user;user";
    }
}
