using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names sound effect flags as plain values 0 to 6, not bit flags.
/// </summary>
public enum EFXflag
{
    none,
    skipIfPlaing,
    isMan,
    isWoman,
    eventWithSex,
    eventWin,
    eventLose
}
