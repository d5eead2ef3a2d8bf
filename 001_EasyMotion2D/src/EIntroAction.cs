using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names intro transitions: invalid at 0, then moves, fades and zoomed variants up to 10.
/// </summary>
public enum EIntroAction
{
    invalid,
    top,
    bottom,
    left,
    right,
    transition,
    fadeout,
    fadein,
    transition_zoom,
    fadeout_zoom,
    fadein_zoom
}
