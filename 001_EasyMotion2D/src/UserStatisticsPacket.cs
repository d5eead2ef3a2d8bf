/*
 * Requests the player's own statistics with no fields, under two semicolon-separated model names.
 */
using System;

class UserStatisticsPacket : Packet
{
    internal UserStatisticsPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "player/statistics/";
    }

    override internal string GetModelName()
    {
        return "user_statistic;userstatistic";
    }
}
