/// <summary>
/// Bundles a purchase's callback, count and type, and derives a zero-based slot from the type. For
/// example, a BuyType with value 1 gives buyIndex 0.
/// </summary>
internal class BuyRequest
{
	internal BuyRequest(global::System.EventHandler ev, global::System.Int32 count, global::BuyPacketData.BuyType tp)
	{
		this.buyIndex = -1;
		this.handler = ev;
		this.count = count;
		this.buyType = tp;
		this.buyIndex = (global::System.Int32)tp - 1;
	}

	internal global::System.Int32 buyIndex;

	internal global::System.EventHandler handler;

	internal global::System.Int32 count;

	internal global::BuyPacketData.BuyType buyType;
}
