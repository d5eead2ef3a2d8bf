using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names vertical anchoring: none 0, top 1 and bottom 2.
/// </summary>
public enum EGUIAnchorVertical
{
    none,
    top,
    bottom
}
