/*
 * Sends item ids to the v1 shop sale path as one comma-separated ids field, built from items or
 * from plain strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class ShopSalePacket : Packet
{
    internal ShopSalePacket(List<Item> _m_arr)
    {
        String str = String.Empty;

        Int32 _i = 0;
        List<Item> list = new List<Item>();

        // Null items are dropped first so the commas follow the filtered list; for example, [a,
        // null, b] sends "a,b".
        foreach (Item i in _m_arr)
        {
            if (i != null)
                list.Add(i);
        }

        _i = 0;
        foreach (Item i in list)
        {
            str = str + i.id;
            if (_i < list.Count - 1)
                str += ",";
            _i++;
        }
        if (World.UseDebugLog)
            UnityEngine.Debug.LogError("IDS ----- " + str);

        m_form.AddField("ids", str);
    }

    /// <summary>
    /// Every string is kept as given, so a null entry adds nothing between commas, and an empty
    /// list sends an empty field.
    /// </summary>
    internal ShopSalePacket(List<String> m_arr)
    {
        String str = String.Empty;
        Int32 _i = 0;

        _i = 0;
        foreach (String i in m_arr)
        {
            str = str + i;
            if (_i < m_arr.Count - 1)
                str += ",";
            _i++;
        }

        m_form.AddField("ids", str);
    }

    override internal String GetAddUrl()
    {
        return "v1/shop/sale/";
    }

    override internal string GetModelName()
    {
        return "user;current_user";
    }
}
