using System.Collections.Generic;

internal class MagicBooksPrice : PriceBase
{
	/// <summary>
	/// Cost per key, read from the magic_books config.
	/// </summary>
	public Dictionary<int, int> cost;

	/// <summary>
	/// The table gives each book's number (from 1) and its cost: an object of number to cost, or a list of costs in
	/// book order.
	/// </summary>
	internal MagicBooksPrice(object o)
	{
		cost = new Dictionary<int, int>();
		if (o is Dictionary<string, object>)
		{
			foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)o)
			{
				int key;
				if (int.TryParse(pair.Key, out key))
				{
					cost[key] = PriceBase.GetValue(pair.Value);
				}
			}
		}
		else if (o is System.Collections.ArrayList)
		{
			System.Collections.ArrayList list = (System.Collections.ArrayList)o;
			for (int i = 0; i < list.Count; i++)
			{
				cost[i + 1] = PriceBase.GetValue(list[i]);
			}
		}
	}

	internal override GameConfigKey Source
	{
		get
		{
			return GameConfigKey.magic_books;
		}
	}
}
