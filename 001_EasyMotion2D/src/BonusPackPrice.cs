/*
 * Builds a price from a parsed map of names to boxed amounts, copying every entry into cost, and
 * reports the bonus-pack config key as its source.
 */
using System;
using System.Collections.Generic;

internal class BonusPackPrice : PriceBase
{
    internal BonusPackPrice(object o)
    {
        Dictionary<String, Object> dictionary = (Dictionary<String, Object>)o;
        this.cost = new Dictionary<String, Int32>();
        Dictionary<String, Object>.Enumerator enumerator = dictionary.GetEnumerator();
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<String, Object> keyValuePair = enumerator.Current;
                if (keyValuePair.Key != null)
                {
                    // Unboxing needs an exact Int32, so a boxed long or double makes this cast
                    // throw.
                    this.cost.Add(keyValuePair.Key, (Int32)keyValuePair.Value);
                }
            }
        }
    }

    public Dictionary<String, Int32> cost;
    internal override GameConfigKey Source
    {
        get
        {
            return GameConfigKey.money2_bonus_packs;
        }
    }
}
