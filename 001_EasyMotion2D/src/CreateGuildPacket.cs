/// <summary>
/// Posts a new guild's name, description and flag under the fields name, desc and flag to
/// guild/create/, with guild as its model name.
/// </summary>
internal class CreateGuildPacket : Packet
{
    internal CreateGuildPacket(string name, string descr, string flag)
    {
        m_form.AddField("name", name);
        m_form.AddField("desc", descr);
        m_form.AddField("flag", flag);
    }

    internal override string GetAddUrl()
    {
        return "guild/create/";
    }

    internal override string GetModelName()
    {
        return "guild";
    }
}
