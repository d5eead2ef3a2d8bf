/// <summary>
/// Races; hum is an alias of human (both 1), and count 6 is one past boss.
/// </summary>
public enum ERace
{
    invalid = 0,
    human = 1,
    hum = 1,
    orc = 2,
    elf = 3,
    zombie = 4,
    boss = 5,
    count = 6,
}
