/// <summary>
/// Animated property a curve drives: keyframe index, position, rotation, scale, colour channels or
/// shear.
/// </summary>
public enum SpriteAnimationCurveType
{
    KeyframeIndex,
    PositionX,
    PositionY,
    Rotate,
    ScaleX,
    ScaleY,
    ColorR,
    ColorG,
    ColorB,
    ColorA,
    ShearX,
    ShearY,
}
