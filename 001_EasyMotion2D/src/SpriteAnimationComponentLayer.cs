/// <summary>
/// Twenty-one layers, Layer0 to Layer20, implicitly numbered so each layer's value equals its
/// suffix.
/// </summary>
public enum SpriteAnimationComponentLayer
{
    Layer0,
    Layer1,
    Layer2,
    Layer3,
    Layer4,
    Layer5,
    Layer6,
    Layer7,
    Layer8,
    Layer9,
    Layer10,
    Layer11,
    Layer12,
    Layer13,
    Layer14,
    Layer15,
    Layer16,
    Layer17,
    Layer18,
    Layer19,
    Layer20,
}
