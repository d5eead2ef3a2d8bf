/*
 * Tutorial step identifiers with explicit codes from 24 to 30; none takes 25 or 26.
 */
using UnityEngine;

public enum ETutorEx
{
	TavernStart = 24,
	CaveStart = 27,
	GuardingStarn = 28,
	LevelUp = 29,
	MansionStarn = 30,
}
