/*
 * Four guild requests: payment contribution for an interval, the treasury index, a building
 * upgrade, and the guild list for a referral.
 */
using System;

class GuildContributionPacket : Packet
{
    internal GuildContributionPacket(string interval)
    {
        m_form.AddField("interval", interval);
    }

    override internal String GetAddUrl()
    {
        return "guild/get_payment_contribution/";
    }

    override internal string GetModelName()
    {
        return "guild_payment_contribution";
    }
}

class TreasuryIndexPacket : Packet
{
    internal TreasuryIndexPacket()
    {
    }

    override internal String GetAddUrl()
    {
        return "guild/treasury_index/";
    }

    override internal string GetModelName()
    {
        // The treasury request gives two model names, treasury_index and user, separated by a
        // semicolon.
        return "treasury_index;user";
    }
}

class GuildUpgradePacket : Packet
{
    internal GuildUpgradePacket(EBuildings building)
    {
        // Sends the enum member's name from ToString(), not its number; a value with no named
        // member would send its digits.
        m_form.AddField("building", building.ToString());
    }

    override internal String GetAddUrl()
    {
        return "guild/upgrade/";
    }

    override internal string GetModelName()
    {
        return "guild";
    }
}

class GuildListPacket2 : Packet
{
    /// <summary>
    /// The referral text is sent as given, even when it is empty.
    /// </summary>
    internal GuildListPacket2(string referral)
    {
        m_form.AddField("referral", referral);
    }

    override internal String GetAddUrl()
    {
        return "guild/list/";
    }

    override internal string GetModelName()
    {
        return "current_user;user";
    }
}
