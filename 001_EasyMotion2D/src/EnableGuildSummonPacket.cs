/// <summary>
/// Field-less packet for guild/enable_summon/ whose model name is guild.
/// </summary>
internal class EnableGuildSummonPacket : Packet
{
    internal EnableGuildSummonPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "guild/enable_summon/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
