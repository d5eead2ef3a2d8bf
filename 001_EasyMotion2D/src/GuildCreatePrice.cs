/*
 * Reads the guild creation price from a config entry. The object must be a dictionary whose price
 * key holds another dictionary of money amounts, and each amount is converted by
 * PriceBase.GetValue into cost_; Source ties the price to GameConfigKey.guild_create_price.
 */
using System.Collections.Generic;

internal class GuildCreatePrice : PriceBase
{
    public int[] cost_;
    internal GuildCreatePrice(object o)
    {
        // Three slots, all zero until filled; a money key absent from price leaves its slot at 0.
        this.cost_ = new int[3];
        // Both casts throw InvalidCastException if the shapes differ, and a missing price key
        // throws KeyNotFoundException.
        Dictionary<string, object> dictionary = (Dictionary<string, object>)o;
        Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["price"];
        if (dictionary2.ContainsKey("money1"))
        {
            this.cost_[0] = PriceBase.GetValue(dictionary2["money1"]);
        }
        if (dictionary2.ContainsKey("money2"))
        {
            this.cost_[1] = PriceBase.GetValue(dictionary2["money2"]);
        }
        if (dictionary2.ContainsKey("money3"))
        {
            int[] array = this.cost_;
            int num = 1;
            array[num] += PriceBase.GetValue(dictionary2["money3"]);
        }
    }

    internal override GameConfigKey Source
    {
        get
        {
            return GameConfigKey.guild_create_price;
        }
    }
}
