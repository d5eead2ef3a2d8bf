/// <summary>
/// Looks a guild up by name through guild/get_guild/, with guild as its model name.
/// </summary>
internal class GetGuildByNamePacket : Packet
{
    internal GetGuildByNamePacket(string name)
    {
        m_form.AddField("name", name);
    }

    internal override string GetAddUrl()
    {
        return "guild/get_guild/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
