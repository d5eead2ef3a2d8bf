/*
 * Lists 34 colour keys, numbered 0 to 33 in declaration order.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EColor
{
    playerName,
    elf,
    human,
    orc,
    shrooms,
    gold,
    minions,
    buks,
    energy,
    exp,
    back,
    disabled,
    black,
    blue,
    cyan,
    /// <summary>
    /// gray and grey are separate members, valued 15 and 17, so one can't stand in for the other.
    /// </summary>
    gray,
    green,
    grey,
    magenta,
    red,
    white,
    yellow,
    level,
    karma,
    root_of_power,
    guarding_herbs,
    frog_legs,
    fortunate_berries,
    vitality_snail,
    potion_of_Power,
    guarding_mixture,
    dexterity_potion,
    fortunate_mixture,
    vitality_mixture
}
