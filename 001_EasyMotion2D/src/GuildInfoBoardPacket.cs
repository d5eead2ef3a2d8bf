/// <summary>
/// Field-less packet for guild/info_board/ with the model names guild_info_board and user.
/// </summary>
internal class GuildInfoBoardPacket : Packet
{
    internal GuildInfoBoardPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "guild/info_board/";
    }

    internal override string GetModelName()
    {
        return "guild_info_board;user";
    }
}
