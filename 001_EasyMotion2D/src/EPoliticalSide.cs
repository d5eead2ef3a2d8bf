/// <summary>
/// Political sides, implicitly numbered from invalid at 0 to guildmember at 4.
/// </summary>
public enum EPoliticalSide
{
    invalid,
    self,
    opponent,
    existing,
    guildmember,
}
