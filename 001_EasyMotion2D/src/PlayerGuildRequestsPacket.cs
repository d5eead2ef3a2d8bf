/// <summary>
/// Field-less packet for player/guild_requests/ whose model name is user_guild_requests.
/// </summary>
internal class PlayerGuildRequestsPacket : Packet
{
    internal PlayerGuildRequestsPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "player/guild_requests/";
    }

    internal override string GetModelName()
    {
        return "user_guild_requests";
    }
}
