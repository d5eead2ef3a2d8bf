/// <summary>
/// Categories of notifications, with invalid as the zero default.
/// </summary>
public enum ENotificationType
{
    invalid = 0,
    arena = 1,
    quest = 2,
    message = 3,
    mining = 4,
    guard = 5,
    gift = 6,
    friend = 7,
    fortune = 8,
    dragon = 9,
}
