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
/// Sound cues for dialogs, named as they stand.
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
