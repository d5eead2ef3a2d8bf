/// <summary>
/// Packet with no form fields for forge/cancel_extend/, whose model names are extendable_items and
/// extending_item.
/// </summary>
internal class CancelExtendPacket : Packet
{
    internal CancelExtendPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "forge/cancel_extend/";
    }

    internal override string GetModelName()
    {
        return "extendable_items;extending_item";
    }
}
