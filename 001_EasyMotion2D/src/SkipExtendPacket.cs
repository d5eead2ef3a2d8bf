/// <summary>
/// Field-less packet for forge/skip_extend/ with the model names extendable_items and
/// extending_item.
/// </summary>
internal class SkipExtendPacket : Packet
{
    internal SkipExtendPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "forge/skip_extend/";
    }

    internal override string GetModelName()
    {
        return "extendable_items;extending_item";
    }
}
