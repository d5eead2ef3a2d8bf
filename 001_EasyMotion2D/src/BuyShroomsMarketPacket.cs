/// <summary>
/// Packet that posts the signed data string and its signature under the fields data and signature,
/// with the path dealer/buy_shrooms_market/ and the model names events and market_result.
/// </summary>
internal class BuyShroomsMarketPacket : Packet
{
    internal BuyShroomsMarketPacket(string singData, string signature)
    {
        m_form.AddField("data", singData);
        m_form.AddField("signature", signature);
    }

    internal override string GetAddUrl()
    {
        return "dealer/buy_shrooms_market/";
    }

    internal override string GetModelName()
    {
        return "events;market_result";
    }
}
