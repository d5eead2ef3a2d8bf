/*
 * Timer slots numbered 0 to 15, with count 16 one past the last slot.
 */
using UnityEngine;

public enum ETimer
{
    guard_timer = 0,
    shrooms_cave_timer = 1,
    quest_timer = 2 ,
    fight_timer = 3 ,
    dragon_timer = 4 ,
    exit = 5,
    slot_timer = 6,
    treasury_shroom = 7,
    treasury_gold = 8,
    popup = 9,
    boost = 10,
    ingridient = 11,
    minigame_timer = 12,
    alchemy_timer = 13,
    shield_effect = 14,
    extending_forge_timer = 15,

	count = 16,

	/// <summary>
	/// timetime is 1000, well outside the 0 to count range.
	/// </summary>
	timetime = 1000
}
