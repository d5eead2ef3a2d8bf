using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations;
using UnityEngine.Audio;
using UnityEngine.Bindings;
using UnityEngine.Experimental.Director;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Profiling;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
/// <summary>
/// Starts at 1, so the default value 0 names no animation.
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
