/// <summary>
/// Members are implicit, so the order fixes their values: invalid is 0 and helmet is 1. Insert new
/// slots only at the end.
/// </summary>
public enum EPlaceHolder
{
	invalid,
    helmet,
    amulet,
    armor,
    weapon,
    shield,
    ring,
    potions,
    boost,
    ingredient,
    essence,
	discounts,
	minerals,
	potion_against_bosses,
	// An item with no slot; the same value as invalid.
	none = invalid,
}
