using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names seven dialog sounds, numbered 0 to 6 in declaration order.
/// </summary>
public enum EDialogSound
{
    ui_level_up,
    ui_message,
    ui_negative,
    ui_neudacha,
    ui_pop_up,
    ui_positive,
    ui_uspeh
}
