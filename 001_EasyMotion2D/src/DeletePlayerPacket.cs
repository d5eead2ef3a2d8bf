/// <summary>
/// Field-less packet for player/delete/ that lists user, current_user and exit as its model names.
/// </summary>
internal class DeletePlayerPacket : Packet
{
    public DeletePlayerPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "player/delete/";
    }

    internal override string GetModelName()
    {
        return "user;current_user;exit";
    }
}
