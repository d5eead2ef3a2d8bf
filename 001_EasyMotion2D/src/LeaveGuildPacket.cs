/// <summary>
/// Field-less packet for guild/left_guild/ with the model names current_user and user.
/// </summary>
internal class LeaveGuildPacket : Packet
{
    internal LeaveGuildPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "guild/left_guild/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
