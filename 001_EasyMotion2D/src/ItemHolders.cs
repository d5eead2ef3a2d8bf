/// <summary>
/// Explicit, non-contiguous values 0, 2 and 4. Do not index arrays with them.
/// </summary>
public enum ItemHolders
{
	bag =0,
	hero = 2,
	merchant = 4,

	invalid = 5,
}
