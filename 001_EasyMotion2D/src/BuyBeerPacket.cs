/*
 * Builds a request to the tavern/buy/ path that sends the beer id as an integer form field named
 * id.
 */
using System;
using UnityEngine;


class BuyBeerPacket : Packet
{
    internal BuyBeerPacket(Int32 idBeer)
    {
        m_form.AddIntField("id", idBeer);
    }

    override internal String GetAddUrl()
    {
        return "tavern/buy/";
    }

    override internal string GetModelName()
    {
        return "current_user;user";
    }
}
