using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations;
using UnityEngine.Audio;
using UnityEngine.Bindings;
using UnityEngine.Experimental.Director;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Profiling;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
/// <summary>
/// Names for colours keyed by purpose: races, currencies, stats and potions. gray and grey are
/// separate members with different values.
/// </summary>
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
