/// <summary>
/// Update timing choice named after Unity's Update, LateUpdate and FixedUpdate, with None as 0.
/// </summary>
public enum SpriteRendererUpdateMode
{
    None,
    Update,
    LateUpdate,
    FixedUpdate,
}
