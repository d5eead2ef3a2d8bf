using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Ranks guild member status upward: member 0, viceleader 1, leader 2.
/// </summary>
public enum EGuildMemberStatus
{
    member,
    viceleader,
    leader
}
