/*
 * Requests one news entry by its id from news/get_news/, with model name inf_news.
 */
using System;
using UnityEngine;


class GetNewsPacket : Packet
{
    internal GetNewsPacket(string news_id)
    {
        m_form.AddField("id", news_id);
    }

    override internal String GetAddUrl()
    {
        return "news/get_news/";
    }

    override internal string GetModelName()
    {
        return "inf_news";
    }
}
