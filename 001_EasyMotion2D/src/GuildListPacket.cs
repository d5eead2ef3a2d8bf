/// <summary>
/// Requests one page of the guild list from guild/list/, sending the page number as an integer
/// field.
/// </summary>
internal class GuildListPacket : Packet
{
    internal GuildListPacket(int page)
    {
        m_form.AddIntField("page", page);
    }

    internal override string GetAddUrl()
    {
        return "guild/list/";
    }

    internal override string GetModelName()
    {
        return "guild_list";
    }
}
