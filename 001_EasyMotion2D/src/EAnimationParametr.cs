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
/// Which property an animation key drives: position, scale or rotation on each axis, the enabled
/// state, or a keyframe.
/// </summary>
public enum EAnimationParametr
{
    positionX,
    positionY,
    positionZ,
    scaleX,
    scaleY,
    scaleZ,
    rotateX,
    rotateY,
    rotateZ,
    enable,
    keyframe
}
