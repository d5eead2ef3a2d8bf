using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EIcons
{
    /// <summary>
    /// Names seven icon keys, from shrooms_big at 0 to minion at 6.
    /// </summary>
    shrooms_big,
    gold_big,
    shrooms_midle,
    gold_midle,
    shrooms_small,
    gold_small,
    minion
}
