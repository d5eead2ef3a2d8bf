/// <summary>
/// Opponent search modes; values are implicit, so reordering members changes their numbers.
/// </summary>
public enum ESearchOpponentType
{
	strong, // 0
	name,   // 1
	equal,  // 2
	weak,   // 3
	random, // 4
	zombie, // 5
	id,     // 6
}
