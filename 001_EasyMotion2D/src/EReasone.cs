/// <summary>
/// Reason codes numbered 0 to 10, with placeholder as the zero default.
/// </summary>
public enum EReasone
{
    placeholder = 0,
    cost = 1,
    fail = 2,
    success = 3,
    busy = 4,
    requirement = 5,
    full_health = 6,
    tutorial = 7,
    boost_type = 8,
    boost_buy_and_use = 9,
    magic_type = 10,
}
