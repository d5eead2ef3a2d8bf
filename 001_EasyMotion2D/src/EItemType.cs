using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EItemType
{
    /// <summary>
    /// Names item types, with invalid at 0 and ingridient at 14, all in declaration order.
    /// </summary>
    invalid,
    helmet,
    amulet,
    armor,
    weapon,
    shield,
    ring,
    potions,
    boost,
    potion_against_bosses,
    special_boost,
    magic,
    gift,
    discount,
    ingridient
}
