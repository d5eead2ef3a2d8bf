/// <summary>
/// Quest minigame reward codes: gold to tokens run 2041 to 2043, and time is 2070.
/// </summary>
public enum EQuestGameReward
{
    invalid = 0,

    time = 2070,
    gold = 2041,
    shrooms = 2042,
    tokens = 2043,
}
