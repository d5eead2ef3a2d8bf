/*
 * Reads the money amounts of a price object into a three-slot array.
 */
using System.Collections.Generic;

internal class PriceCost {
  /// <summary>
  /// money1 goes to slot 0, and money2 and money3 are summed into slot 1, so money2 2 and money3 3
  /// give 5; slot 2 is not written here.
  /// </summary>
  public int[] cost_ = new int[3];
  internal PriceCost(object o) {
    // The cast throws unless o is a string-to-object dictionary.
    Dictionary<string, object> dic = (Dictionary<string, object>)o;
    if (dic.ContainsKey("price")) {
      Dictionary<string, object> dic2 =
        (Dictionary<string, object>)dic["price"];
      if (dic2.ContainsKey("money1")) {
        cost_[0] = PriceBase.GetValue(dic2["money1"]);
      }

      if (dic2.ContainsKey("money2")) {
        cost_[1] = PriceBase.GetValue(dic2["money2"]);
      }

      if (dic2.ContainsKey("money3")) {
        cost_[1] += PriceBase.GetValue(dic2["money3"]);
      }
    }
  }
}
