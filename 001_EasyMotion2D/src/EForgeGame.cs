using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names the two forge game grid sizes: game3x3 is 0 and game4x4 1.
/// </summary>
public enum EForgeGame
{
    game3x3,
    game4x4
}
