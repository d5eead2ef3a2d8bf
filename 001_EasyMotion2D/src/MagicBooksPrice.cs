using System.Collections.Generic;

internal class MagicBooksPrice : PriceBase
{
	/// <summary>
	/// Cost per key, read from the magic_books config.
	/// </summary>
	public Dictionary<int, int> cost;

	internal override GameConfigKey Source
	{
		get
		{
			return GameConfigKey.magic_books;
		}
	}
}
