/// <summary>
/// Request carrying a data string and its signature to dealer/buy_shrooms_market_v3/, naming the
/// market_v3 model.
/// </summary>
internal class BuyShroomsMarketPacket2 : Packet
{

	internal BuyShroomsMarketPacket2(string singData, string signature)
	{
		m_form.AddField("data", singData);
		m_form.AddField("signature", signature);
	}

	internal override string GetAddUrl()
	{
		return "dealer/buy_shrooms_market_v3/";
	}

	internal override string GetModelName()
	{
		return "market_v3";
	}
}
