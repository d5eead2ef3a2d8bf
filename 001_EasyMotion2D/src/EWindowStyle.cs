/// <summary>
/// Window frame styles, implicitly numbered with DecorFrame as 0.
/// </summary>
public enum EWindowStyle
{
    DecorFrame,
    SingleFrame,
    TutorialFrame,
}
