/// <summary>
/// Referrer sources; invalid is the zero default and tegos is 1.
/// </summary>
public enum EReferer
{
    invalid,
    tegos,
}
