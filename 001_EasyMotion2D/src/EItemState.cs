using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names item state: invalid 0, use 1 and buyanduse 2.
/// </summary>
public enum EItemState
{
    invalid,
    use,
    buyanduse
}
