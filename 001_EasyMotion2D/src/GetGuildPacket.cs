/// <summary>
/// Requests guild/get_guild/ either with a numeric id field or, through the parameterless
/// constructor, with no fields at all.
/// </summary>
internal class GetGuildPacket : Packet
{
    internal GetGuildPacket(int id)
    {
        m_form.AddIntField("id", id);
    }

    internal GetGuildPacket()
    {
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
