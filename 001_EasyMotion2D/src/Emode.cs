/// <summary>
/// Two modes: normal 0 and extention 1.
/// </summary>
public enum Emode
{
    normal = 0,
    extention = 1,
}
