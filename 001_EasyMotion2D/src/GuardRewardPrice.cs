/// <summary>
/// Price for guard reward per unit, tied to GameConfigKey.guard_reward_per_unit.
/// </summary>
internal class GuardRewardPrice : PriceBase
{
    public int cost;
    internal GuardRewardPrice(object tbl)
    {
        // Unboxing cast: the object must box exactly an int, and a boxed long or double throws
        // InvalidCastException.
        cost = (int)tbl;
    }

    internal override GameConfigKey Source
    {
        get
        {
            return GameConfigKey.guard_reward_per_unit;
        }
    }
}
