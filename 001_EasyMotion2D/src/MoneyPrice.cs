/// <summary>
/// Reads a server price block into three cost slots. Slot 0 takes money1, slot 1 takes money2 plus
/// money3 (e.g. 4 and 6 give 10), and slot 2 stays 0. A table without "price" makes the lookup
/// throw; missing money keys leave their slots at 0.
/// </summary>
internal class MoneyPrice : global::PriceBase
{
	internal MoneyPrice(global::System.Object o)
	{
		this.cost_ = new global::System.Int32[3];
		global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)o;
		global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> price = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)table["price"];
		if (price.ContainsKey("money1"))
		{
			this.cost_[0] = global::PriceBase.GetValue(price["money1"]);
		}
		if (price.ContainsKey("money2"))
		{
			this.cost_[1] = global::PriceBase.GetValue(price["money2"]);
		}
		if (price.ContainsKey("money3"))
		{
			this.cost_[1] += global::PriceBase.GetValue(price["money3"]);
		}
	}

	internal override global::GameConfigKey Source
	{
		get
		{
			return global::GameConfigKey.cancel_fight_timer;
		}
	}

	public global::System.Int32[] cost_;
}
