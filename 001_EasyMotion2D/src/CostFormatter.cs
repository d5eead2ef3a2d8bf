using System;


class CostFormatter
{
    public CostFormatter()
    {
    }

    /// <summary>
    /// Expects at least three entries; cost[1] and cost[2] are shown together as one second
    /// currency.
    /// </summary>
    static internal String FormatCost(int[] cost)
    {
        string _money1 = string.Empty, _money2 = string.Empty;
        Int32 number_str1 = cost[0], number_str2 = cost[1];
        // {10,5,3} gives gold 10 and the second currency 8; zero amounts are left out, and all
        // zeros give an empty string.
        number_str2 += cost[2];
        if (number_str1 != 0)
            _money1 = "[i:i_s_gold] " + "[e9b93d]" + number_str1.ToString() + "[-]";
        if (number_str2 != 0)
            _money2 = "[i:i_s_shroo] " + "[dc66c2]" + number_str2.ToString() + "[-]";
        // Two spaces separate the parts when both are present.
        if (number_str1 != 0 && number_str2 != 0)
            return string.Format("{0}  {1}", _money1, _money2);
        else if (number_str1 != 0)
            return _money1;
        else if (number_str2 != 0)
            return _money2;
        else
            return string.Empty;
    }

    /// <summary>
    /// Experience in the same style as the costs: the icon, then the amount; zero gives an empty
    /// string.
    /// </summary>
    static internal String FormatExperience(int experience)
    {
        if (experience == 0)
            return string.Empty;
        return "[i:i_exper] " + "[feb7b5]" + experience.ToString() + "[-]";
    }

    // The cost text under the names the item, market and merchant views use.
    static internal String _getDrops(int[] cost)
    {
        return FormatCost(cost);
    }

    static internal String Format(int[] cost)
    {
        return FormatCost(cost);
    }

    static internal String CorrectCoastAbnormal(int[] cost)
    {
        return FormatCost(cost);
    }

    static internal String FormatCostText(int[] cost)
    {
        return FormatCost(cost);
    }
}
