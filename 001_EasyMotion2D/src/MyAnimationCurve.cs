/*
 * Serializable pairing of an animation parameter with the Unity curve that drives it.
 */
using System;
using UnityEngine;

[Serializable]
public class MyAnimationCurve
{
    public EAnimationParametr parametr;
    public AnimationCurve curve;
    public MyAnimationCurve(EAnimationParametr _parametr, AnimationCurve _curve)
    {
        parametr = _parametr;
        curve = _curve;
    }
}
