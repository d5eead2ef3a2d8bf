/*
 * Lists the kinds of action, numbered 0 for unknow through 12 for lose.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum EActionType
{
    unknow,
    idle,
    attack,
    critical_attack,
    dodge,
    block,
    hit,
    hurt,
    critical_hit,
    double_hit,
    knockout,
    win,
    lose
}
