/*
 * Requests the news list with no fields, under the model name news_list.
 */
using System;


class NewsIndexPacket : Packet
{
    public NewsIndexPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "news/index/";
    }

    override internal string GetModelName()
    {
        return "news_list";
    }
}
