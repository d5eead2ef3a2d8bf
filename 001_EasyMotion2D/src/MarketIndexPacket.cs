/*
 * Loads the market list, optionally filtered by a cat field; the constructor with no arguments
 * sends no fields. IsOwner and IsSendSpinner both return true.
 */
using System;
using UnityEngine;

class MarketIndexPacket : Packet
{
    internal MarketIndexPacket()
    {
    }

    internal MarketIndexPacket(string cat)
    {
        m_form.AddField("cat", cat);
    }

    override internal bool IsOwner()
    {
        return true;
    }

    override internal bool IsSendSpinner()
    {
        return true;
    }

    override internal String GetAddUrl()
    {
        return "market/index/";
    }

    override internal string GetModelName()
    {
        return "market";
    }
}
