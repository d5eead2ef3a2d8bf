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
/// Fight action states. unknow is 0, which is the default for an unset field.
/// </summary>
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
