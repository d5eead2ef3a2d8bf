/// <summary>
/// Builds the JSON fragment for buying Count of one BuyType item, with Count defaulting to 1 and an
/// optional trailing comma.
/// </summary>
internal class BuyPacketData : PacketDataBase
{
	public enum BuyType
	{
		invalid,
		fire,
		shot,
		shield,
		trajectory,
		health
	}

	public BuyPacketData() {
		Count = 1;
	}

	internal override string GetData(bool comma) {
		return "{ \"buy\":" + "{ \"item\":\"" + Item.ToString() + "\"," + "\"count\":" + Count + "} }" + (comma ? "," : string.Empty);
	}

	internal BuyType Item;

	internal int Count;
}
