/// <summary>
/// Field-less packet for guild/left_request_sending/ with the model names current_user and user.
/// </summary>
internal class PacketGuildRemoveRequest : Packet
{

    internal PacketGuildRemoveRequest()
    {

    }

    internal override string GetAddUrl()
    {
        return "guild/left_request_sending/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
