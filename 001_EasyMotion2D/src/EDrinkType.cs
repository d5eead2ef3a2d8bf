using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names four drink types, numbered 0 for beer to 3 for cocktail.
/// </summary>
public enum EDrinkType
{
    beer,
    ale,
    shot,
    cocktail
}
