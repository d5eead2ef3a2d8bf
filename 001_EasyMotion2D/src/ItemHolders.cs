/// <summary>
/// Explicit, non-contiguous values 0, 2 and 4. Do not index arrays with them.
/// </summary>
public enum ItemHolders
{
	bag =0,
	hero = 2,
	merchant = 4,

	invalid = 5,

	// Names the callers use for the same places: none, all, knapsack and player are the bag (an item
	// not on the hero), supply is the hero (an item in use).
	none = bag,
	all = bag,
	knapsack = bag,
	player = bag,
	supply = hero,
}
