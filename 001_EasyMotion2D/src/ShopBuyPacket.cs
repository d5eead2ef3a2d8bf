/*
 * Sends items to the v1 shop buy path as one bracketed, comma-separated text field named items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class ShopBuyPacket : Packet
{
    internal ShopBuyPacket(List<Item> items)
    {
        String str = "[";
        Int32 _i = 0;
        List<Item>.Enumerator lst_enum = items.GetEnumerator();
        while (lst_enum.MoveNext())
        {
            Item i = lst_enum.Current;
            // Each item comes from ToJson(0), and a comma goes between entries, so two items give
            // [a,b] and an empty list gives [].
            str += i.ToJson(0);
            if (_i < items.Count - 1)
                str += ",";
            _i++;
        }
        str += "]";
        if (World.UseDebugLog)
            UnityEngine.Debug.LogError("PacketBuyItems " + str);
        m_form.AddField("items", str);
    }

    internal ShopBuyPacket(List<string> items)
    {
        String str = "[";
        int _i = 0;
        List<string>.Enumerator lst_enum = items.GetEnumerator();
        while (lst_enum.MoveNext())
        {
            string i = lst_enum.Current;
            // Strings are inserted without added quotes; the entries a and b become [a,b].
            str += i;
            if (_i < items.Count - 1)
                str += ",";
            _i++;
        }
        str += "]";
        m_form.AddField("items", str);
    }

    override internal String GetAddUrl()
    {
        return "v1/shop/buy/";
    }

    override internal string GetModelName()
    {
        return "current_user;user";
    }
}
