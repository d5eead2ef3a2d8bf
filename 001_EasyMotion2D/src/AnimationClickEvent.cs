/// <summary>
/// The click event of a clip's sprites; a clip holds one (SpriteAnimationClip._clickEvent).
/// </summary>
public class AnimationClickEvent
{
}
