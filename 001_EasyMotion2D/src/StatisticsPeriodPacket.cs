/*
 * Requests info board statistics for a period string, with the same model names as the player
 * statistics request.
 */
using System;

class StatisticsPeriodPacket : Packet
{
    internal StatisticsPeriodPacket(string period)
    {
        m_form.AddField("period", period);
    }

    override internal String GetAddUrl()
    {
        return "info_board/statistics/";
    }

    override internal string GetModelName()
    {
        return "user_statistic;userstatistic";
    }
}
