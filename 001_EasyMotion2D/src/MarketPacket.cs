/// <summary>
/// Field-less packet for market/ that overrides no model name.
/// </summary>
internal class MarketPacket : Packet
{
    public MarketPacket()
    {
    }

    internal override string GetAddUrl()
    {
        return "market/";
    }
}
