using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// Names the dragon animations, numbered from 1, so 0 matches no member.
/// </summary>
public enum EDragonAnim
{
    idle = 1,
    fireball,
    idle_hurt,
    idle_napalm,
    idle_turn,
    landing,
    landing_idle,
    landing_napalm,
    takeoff
}
