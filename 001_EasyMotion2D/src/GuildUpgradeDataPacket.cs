/// <summary>
/// Field-less packet for guild/get_upgrade_data/ whose model name is guild.
/// </summary>
internal class GuildUpgradeDataPacket : Packet
{
    internal GuildUpgradeDataPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "guild/get_upgrade_data/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
