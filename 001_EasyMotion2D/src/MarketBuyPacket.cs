/*
 * Buys a market listing by string id. IsOwner is overridden to true, as in the market index
 * request.
 */
using System;
using UnityEngine;


class MarketBuyPacket : Packet
{
    internal MarketBuyPacket(string id)
    {
        m_form.AddField("id", id);
    }

    override internal bool IsOwner()
    {
        return true;
    }

    override internal String GetAddUrl()
    {
        return "market/buy/";
    }

    override internal string GetModelName()
    {
        return "current_user";
    }
}
