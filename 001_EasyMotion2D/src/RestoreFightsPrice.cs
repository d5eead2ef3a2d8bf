/*
 * Reads the restore-fights price block into a three-slot cost array. The price entry is required.
 */
using System.Collections.Generic;

internal class RestoreFightsPrice : PriceBase
{
	public int[] cost;

	internal RestoreFightsPrice(object o)
	{
		cost = new int[3];
		Dictionary<string, object> data = (Dictionary<string, object>)o;
		Dictionary<string, object> price = (Dictionary<string, object>)data["price"];
		if(price.ContainsKey("money1"))
		{
			cost[0] = PriceBase.GetValue(price["money1"]);
		}
		if(price.ContainsKey("money2"))
		{
			cost[1] = PriceBase.GetValue(price["money2"]);
		}
		if(price.ContainsKey("money3"))
		{
			// money3 is added to slot 1 together with money2. For example, money1 10, money2 5 and
			// money3 2 give 10, 7 and 0, since slot 2 is never written.
			cost[1] += PriceBase.GetValue(price["money3"]);
		}
	}

	internal override GameConfigKey Source
	{
		get{return GameConfigKey.restore_fights_price;}
	}
}
