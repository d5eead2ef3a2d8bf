using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names the five tutorial icon alignments, numbered 0 to 4 in order.
/// </summary>
public enum EIcoTutorialAlign
{
    left_top,
    right_top,
    centr,
    right_bottom,
    left_bottom
}
