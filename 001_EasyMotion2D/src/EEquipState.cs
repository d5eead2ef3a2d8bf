using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Whether an item can be equipped. possible is 0, so an unset value reads as equippable.
/// </summary>
public enum EEquipState
{
    possible,
    req_level,
    placeholder,
    specific_item,
    blocked,
    // Callers also name the equippable state valid.
    valid = possible
}
