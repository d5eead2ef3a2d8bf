/// <summary>
/// Field-less packet for forge/index/ with the model names extendable_items and extending_item.
/// </summary>
internal class ExtendableItemsPacket : Packet
{
    internal ExtendableItemsPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "forge/index/";
    }

    internal override string GetModelName()
    {
        return "extendable_items;extending_item";
    }
}
