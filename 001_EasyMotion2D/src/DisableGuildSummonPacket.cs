/// <summary>
/// Field-less packet for guild/disable_summon/ whose model name is guild.
/// </summary>
internal class DisableGuildSummonPacket : Packet
{
    internal DisableGuildSummonPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "guild/disable_summon/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
