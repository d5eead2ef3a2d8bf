/// <summary>
/// Интерфейс для изменения видимости спрайта
/// </summary>
internal interface SpriteRenderable
{
    /// <summary>
    /// Implementers show or hide the sprite based on visible.
    /// </summary>
    void SetVisible(bool visible);
}
