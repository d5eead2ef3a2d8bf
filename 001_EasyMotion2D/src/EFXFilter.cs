using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names the sound filter choices: none is 0 and LowPass 1.
/// </summary>
public enum EFXFilter
{
    none,
    LowPass
}
