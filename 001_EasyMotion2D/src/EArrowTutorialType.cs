/*
 * Names the tutorial arrow placements, with the eight directions numbered 0 to 7.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EArrowTutorialType
{
    /// <summary>
    /// It is listed first but valued 8, one past the last direction.
    /// </summary>
    invalid = 8,
    top = 0,
    bottom = 1,
    left = 2,
    right = 3,
    left_top = 4,
    left_bottom = 5,
    right_top = 6,
    right_bottom = 7
}
