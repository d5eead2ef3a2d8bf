/*
 * Serializable axis-aligned sprite box stored as four edges.
 */
using System;
using UnityEngine;

[Serializable]
public partial struct SpriteAABB
{
    public float Left;
    public float Up;
    public float Right;
    public float Down;

    public Rect position
    {
        // MinMaxRect(xmin, ymin, xmax, ymax) makes Left and Up the Rect's minimum corner.
        get { return Rect.MinMaxRect(this.Left, this.Up, this.Right, this.Down); }
    }
}
