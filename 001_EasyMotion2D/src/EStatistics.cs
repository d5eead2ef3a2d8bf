/// <summary>
/// тип статистики, добавлять сюда
/// </summary>
public enum EStatistics
{
    /// <summary>
    /// Each statistic has an explicit code, running consecutively from 1676 to 1689.
    /// </summary>
    quest_spend_minutes = 1676,
    guard_spend_minutes = 1677,
    shrooms_cave_spend_minutes = 1678,
    fight_spend_minutes = 1679,
    wins_count = 1680,
    looses_count = 1681,
    money1_won = 1682,
    money1_lost = 1683,
    quest_ern_money1 = 1684,
    guard_ern_money1 = 1685,
    golden_mine_ern_money1 = 1686,
    /// <summary>
    /// The money2 entries come after the money1 ones, at 1687 to 1689.
    /// </summary>
    money2_won = 1687,
    money2_lost = 1688,
    collect_money2 = 1689,
}
