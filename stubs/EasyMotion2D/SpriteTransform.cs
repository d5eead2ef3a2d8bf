// Stand-in for part of the EasyMotion2D sprite-animation library: SpriteTransform, where one sprite attached
// to a SpriteRenderer sits (renderer space), as text layout and clip playback set it.
using UnityEngine;

public class SpriteTransform
{
    public Vector2 position;
    /// <summary>
    /// Degrees.
    /// </summary>
    public float rotation;
    public Vector2 scale = Vector2.one;
    public Color color = Color.white;
}
