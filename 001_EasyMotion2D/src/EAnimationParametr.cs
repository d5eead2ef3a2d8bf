/*
 * Names the animated properties: position, scale and rotation per axis (0 to 8), then enable (9)
 * and keyframe (10).
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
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
