using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names hit results, with miss at 0 and tower_def at 4.
/// </summary>
public enum EHitTarget
{
    miss,
    head,
    body,
    tail,
    tower_def
}
