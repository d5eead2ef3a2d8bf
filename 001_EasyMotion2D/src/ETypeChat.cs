/// <summary>
/// Chat kinds, implicitly numbered from invalid at 0 to feedback at 3.
/// </summary>
public enum ETypeChat
{
    invalid,
    room,
    messages,
    feedback,
}
