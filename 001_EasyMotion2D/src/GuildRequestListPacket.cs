/// <summary>
/// Requests one page of guild requests from guild/request_list/, sending the page number as an
/// integer field.
/// </summary>
internal class GuildRequestListPacket : Packet
{
    internal GuildRequestListPacket(int page)
    {
        m_form.AddIntField("page", page);
    }

    internal override string GetAddUrl()
    {
        return "guild/request_list/";
    }

    internal override string GetModelName()
    {
        return "guild_requests";
    }
}
