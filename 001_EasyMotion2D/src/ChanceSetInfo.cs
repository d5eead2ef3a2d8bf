/*
 * Parses one chance set from a server dictionary. The set number comes from the key string, prices
 * come from the nested price.price dictionary, and chance_add comes from the outer one. A key that
 * is absent leaves its value at zero.
 */
using System.Collections.Generic;

internal class ChanceSetInfo
{
	public int[] cost_;

	public int chance_add;

	public int set;

	private ChanceSetInfo()
	{
		cost_ = new int[3];
	}

	public static ChanceSetInfo Create(string setnum, object o)
	{
		ChanceSetInfo info = new ChanceSetInfo();
		// int.Parse throws when setnum is not a number, such as "a".
		info.set = int.Parse(setnum);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
		Dictionary<string, object> dictionary2 = (Dictionary<string, object>)((Dictionary<string, object>)dictionary["price"])["price"];
		if (dictionary2.ContainsKey("money1"))
		{
			info.cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
		}
		if (dictionary2.ContainsKey("money2"))
		{
			info.cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
		}
		if (dictionary2.ContainsKey("money3"))
		{
			info.cost_[1] += PriceBase.GetValue(dictionary2["money3"]);
		}
		if (dictionary.ContainsKey("chance_add"))
		{
			info.chance_add = PriceBase.GetValue(dictionary["chance_add"]);
		}
		return info;
	}
}
