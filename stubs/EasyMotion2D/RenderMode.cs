// Stand-in for part of the EasyMotion2D sprite-animation library: RenderMode, a SpriteRenderer's update mode.
/// <summary>
/// SpriteRenderer: the renderer's owner applies its sprites itself (SpriteRenderer.Apply).
/// </summary>
public enum RenderMode
{
    SpriteRenderer,
}
