/// <summary>
/// gold and money1 are aliases for 0, and shrooms, shroo and money2 are aliases for 1. count (3) sizes
/// per-currency arrays.
/// </summary>
public enum Ecurrency
{
	gold = 0,
	money1 = 0,
	shrooms = 1,
	shroo = 1,
	money2 = 1,
	money3 = 2, // измерение последней валюты
	count = 3,
}
