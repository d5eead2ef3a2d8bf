/*
 * Lists the building kinds in declaration order, from invalid at 0 up to count at 28.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EBuildings
{
    invalid,
    hero,
    merchant,
    mansion,
    tavern,
    arena,
    guard,
    shrooms_cave,
    information_board,
    shrooms_dealer,
    market,
    forge,
    treasury,
    tower,
    wall,
    road,
    landscape,
    golden_mine,
    stable,
    gold_treasury,
    shrooms_treasury,
    cage,
    guild,
    /// <summary>
    /// Set to 24, so 23 has no member and the guild_ values run 25 to 27.
    /// </summary>
    village = 24,
    guild_wall,
    guild_hq,
    guild_barrack,
    count
}
