using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names the two game types: dragon is 0 and pirates 1.
/// </summary>
public enum EGameType
{
    dragon,
    pirates
}
