/// <summary>
/// Pre or post update timing for a component: PreUpdateComponent 0, PostUpdateComponent 1.
/// </summary>
public enum SpriteAnimationComponentUpdateType
{
    PreUpdateComponent,
    PostUpdateComponent,
}
