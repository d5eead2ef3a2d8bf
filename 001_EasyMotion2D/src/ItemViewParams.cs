/// <summary>
/// Item parameters shown in views; count 8 is one past require_level.
/// </summary>
public enum ItemViewParams
{
	invalid = 0,
	attack = 1,
	defence = 2,
	agility = 3,
	health = 4,
	luck = 5,
	level = 6,
	require_level = 7,

	count = 8,
}
