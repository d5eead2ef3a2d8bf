/// <summary>
/// Starts extending the item with the given id string through forge/start_extend/, with
/// extending_item as its model name.
/// </summary>
internal class StartExtendPacket : Packet
{
    internal StartExtendPacket(string itemId)
    {
        m_form.AddField("id", itemId);
    }

    internal override string GetAddUrl()
    {
        return "forge/start_extend/";
    }

    internal override string GetModelName()
    {
        return "extending_item";
    }
}
