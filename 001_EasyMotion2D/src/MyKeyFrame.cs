/*
 * Serializable keyframe naming a sprite with its pivot and scale; both constructors first set
 * spriteName to empty.
 */
using System;
using UnityEngine;

[Serializable]
public partial class MyKeyFrame
{
    public string spriteName;
    public Vector2 pivot;
    public Vector2 scale;
    public MyKeyFrame(string _spriteName, Vector2 _pivot, Vector2 _scale)
    {
        spriteName = string.Empty;
        spriteName = _spriteName;
        pivot = _pivot;
        scale = _scale;
    }

    public MyKeyFrame()
    {
        spriteName = string.Empty;
    }
}
