/// <summary>
/// Display states; hidden has no explicit value and so follows show_info as 2.
/// </summary>
public enum EShowState
{
    show_credit = 0,
    show_info = 1,
    hidden,
}
