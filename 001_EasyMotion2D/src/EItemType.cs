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
/// Item slot and category kinds. invalid is 0, the default for an unset field.
/// </summary>
public enum EItemType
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
    potion_against_bosses,
    special_boost,
    magic,
    gift,
    discount,
    ingridient
}
