/// <summary>
/// Window show and hide effects; only none is explicit at 0, so members number in declaration order
/// and inserting one renumbers every member after it.
/// </summary>
public enum EWindowEffect
{
    none,

    HeigthIn, WidthIn, HeigthOut, WidthOut, TopIn, TopOut, BottomIn, BottomOut, LeftIn, LeftOut, RightIn, RightOut,

    ShearXInP, ShearXOutP, ShearYInP, ShearYOutP,
    ShearXInM, ShearXOutM, ShearYInM, ShearYOutM,

    RotationP360In, RotationM360In, RotationP180In, RotationM180In,
    RotationP360Out, RotationM360Out, RotationP180Out, RotationM180Out,
}
