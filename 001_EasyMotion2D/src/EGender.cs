using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names gender values, with invalid at 0 ahead of male and female.
/// </summary>
public enum EGender
{
    invalid,
    male,
    female
}
