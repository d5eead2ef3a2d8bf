/// <summary>
/// Sends the guild id to guild/send_guild_request/ with the model names current_user and user;
/// EventCallAllways answers true.
/// </summary>
internal class SendGuildRequestPacket : Packet
{
    internal SendGuildRequestPacket(int guild_id)
    {
        m_form.AddIntField("guild_id", guild_id);
    }


    internal override bool EventCallAllways()
    {
        return true;
    }

    internal override string GetAddUrl()
    {
        return "guild/send_guild_request/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
