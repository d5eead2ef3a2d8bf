/// <summary>
/// Values are explicit but not in declaration order: None is -1, AlphaKey is 0 and the user modes
/// run from 6 to 15. The value, not the position, identifies a mode.
/// </summary>
public enum SpriteRenderMode
{
    /// <summary>
    /// Режим смешивания пикселей спрайта с фоном. http://docs.unity3d.com/Documentation/Components/SL-ColoredBlending.html
    /// </summary>
    Additive = 1,
    /// <summary>
    /// Режим смешивания пикселей спрайта с фоном. http://docs.unity3d.com/Documentation/Components/SL-Alpha.html
    /// </summary>
    AlphaBlend = 3,
    /// <summary>
    /// Режим смешивания пикселей спрайта с фоном. http://docs.unity3d.com/Documentation/Components/SL-Transparent-Diffuse-Premultiplied.html
    /// </summary>
    AlphaBlendPremultiply = 4,
    /// <summary>
    /// Режим смешивания пикселей спрайта с фоном. http://docs.unity3d.com/Documentation/Components/SL-Shader-Lighting.html
    /// </summary>
    AlphaKey = 0,
    /// <summary>
    /// Режим смешивания не определен. Будет установлен наиболее предпочтительный режим (не реализовано)
    /// </summary>
    None = -1,
    /// <summary>
    /// Режим смешивания пикселей спрайта с фоном (аналогичен AdditiveColored за исключением того второй раз цвет спрайта не перемножается). http://docs.unity3d.com/Documentation/Components/SL-ColoredSoftBlending.html
    /// </summary>
    SoftAdditive = 2,

    /// <summary>
    /// Материал спрайта устанавливается по умолчанию и не меняется в зависимости от цвета спрайта.
    /// </summary>
    DefaultTexture = 5,

    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode02 = 6,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode03 = 7,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode04 = 8,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode05 = 9,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode06 = 10,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode07 = 11,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode08 = 12,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode09 = 13,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode10 = 14,
    /// <summary>
    /// Предоставленный пользователем режим смешивания (не реализован)
    /// </summary>
    UserRenderMode11 = 15,
}
