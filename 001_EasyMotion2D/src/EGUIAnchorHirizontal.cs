using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names horizontal anchoring: none 0, left 1 and right 2.
/// </summary>
public enum EGUIAnchorHirizontal
{
    none,
    left,
    right
}
