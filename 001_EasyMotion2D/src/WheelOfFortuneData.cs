/*
 * Stores eight wheel reward slots, each starting as "i_000", and GetWin turns the slot for a key
 * into a display result. A slot can be replaced with a Dictionary<string, object> describing
 * currency or an item. Anything that is not such a dictionary gives the "i_000" texture result.
 */
using System.Collections.Generic;

public class WheelOfFortuneData
{
    internal object Reward1;
    internal object Reward2;
    internal object Reward3;
    internal object Reward4;
    internal object Reward5;
    internal object Reward6;
    internal object Reward7;
    internal object Reward8;

    public WheelOfFortuneData()
    {
        this.Reward1 = "i_000";
        this.Reward2 = "i_000";
        this.Reward3 = "i_000";
        this.Reward4 = "i_000";
        this.Reward5 = "i_000";
        this.Reward6 = "i_000";
        this.Reward7 = "i_000";
        this.Reward8 = "i_000";
    }

    public WheelOfFortuneResult GetWin(int key)
    {
        // A key outside 1 to 8 keeps this string, which is not a dictionary, so it falls through
        // to the default result.
        object obj2 = "i_000";
        switch (key)
        {
            case 1:
                obj2 = this.Reward1;
                break;

            case 2:
                obj2 = this.Reward2;
                break;

            case 3:
                obj2 = this.Reward3;
                break;

            case 4:
                obj2 = this.Reward4;
                break;

            case 5:
                obj2 = this.Reward5;
                break;

            case 6:
                obj2 = this.Reward6;
                break;

            case 7:
                obj2 = this.Reward7;
                break;

            case 8:
                obj2 = this.Reward8;
                break;
        }
        // The keys are checked in a fixed order: money1, money2, money4, then key with title. The
        // first match wins, so {"money2": 50} gives sprite "i_shroo" and count 50. An amount not
        // boxed as int throws on unboxing.
        if (obj2 is Dictionary<string, object>)
        {
            Dictionary<string, object> dictionary = (Dictionary<string, object>) obj2;
            if (dictionary.ContainsKey("money1"))
            {
                return new WheelOfFortuneResult(string.Empty, "i_gold", string.Empty, (int) dictionary["money1"]);
            }
            if (dictionary.ContainsKey("money2"))
            {
                return new WheelOfFortuneResult(string.Empty, "i_shroo", string.Empty, (int) dictionary["money2"]);
            }
            if (dictionary.ContainsKey("money4"))
            {
                return new WheelOfFortuneResult(string.Empty, "i_token", string.Empty, (int) dictionary["money4"]);
            }
            if (dictionary.ContainsKey("key") && dictionary.ContainsKey("title"))
            {
                // An item reward uses an icon texture and a localized title, and its count is
                // always 0.
                return new WheelOfFortuneResult(World.GetIconResourceName(dictionary["key"].ToString(), false), string.Empty, Locale.GetText((int) dictionary["title"]), 0);
            }
        }
        return new WheelOfFortuneResult("i_000", string.Empty, string.Empty, 0);
    }
}
