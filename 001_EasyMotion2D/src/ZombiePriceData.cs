/*
 * Parses the zombie and opponent price config from a dictionary. The weak, equal, strong and
 * zombie entries are required, and each becomes a PriceCost. The chance, next zombie time, item
 * key and the two title lists are optional, and their defaults stay when they are missing.
 */
using System.Collections.Generic;

internal class ZombiePriceData : PriceBase {
  public PriceCost m_Weak;
  public PriceCost m_Equal;
  public PriceCost m_Strong;
  public PriceCost m_Zombie;
  public PriceCost m_Predication;
  public string m_ZombieItemKey = string.Empty;
  public string m_ZombieChanceGetItem = string.Empty;
  /// <summary>
  /// Default of 600, kept when next_zombie_time is missing.
  /// </summary>
  public int m_NextZombieTime = 600;
  public List<int> m_ZombieItemTitle = new List<int>();
  internal ZombiePriceData(object o) {
    Dictionary<string, object> dic = (Dictionary<string, object>)o;
    // The weak, equal, strong and zombie keys are read without a check, so a missing one throws
    // KeyNotFoundException.
    Dictionary<string, object> dic2 = (Dictionary<string, object>)dic["weak"];
    m_Weak = new PriceCost(dic2);
    dic2 = (Dictionary<string, object>)dic["equal"];
    m_Equal = new PriceCost(dic2);
    dic2 = (Dictionary<string, object>)dic["strong"];
    m_Strong = new PriceCost(dic2);
    dic2 = (Dictionary<string, object>)dic["zombie"];
    m_Zombie = new PriceCost(dic2);
    if (dic.ContainsKey("zombie_chance_to_get_item")) {
      // The chance must be a boxed int or the cast throws; it is stored as text, so 25 becomes
      // "25".
      m_ZombieChanceGetItem = ((int)dic["zombie_chance_to_get_item"]).ToString();
    }

    if (dic.ContainsKey("next_zombie_time")) {
      m_NextZombieTime = (int)dic["next_zombie_time"];
    }

    if (dic.ContainsKey("zombie_item")) {
      m_ZombieItemKey = (string)dic["zombie_item"];
    }

    if (dic.ContainsKey("item_title")) {
      // Semicolon list in which entries that do not parse as int are skipped, so "3;x;;5" adds 3
      // and 5.
      string item_title = (string)dic["item_title"];
      char[] separator = { ';' };
      string[] items = item_title.Split(separator);
      for (int i = 0; i < items.Length; i++) {
        int value = 0;
        if (int.TryParse(items[i], out value)) {
          m_ZombieItemTitle.Add(value);
        }
      }
    }

    if (dic.ContainsKey("zombie_title")) {
      // zombie_title numbers go into the same list, after any item_title ones.
      string title_ = (string)dic["zombie_title"];
      char[] separator = { ';' };
      string[] items = title_.Split(separator);
      for (int i = 0; i < items.Length; i++) {
        int value = 0;
        if (int.TryParse(items[i], out value)) {
          m_ZombieItemTitle.Add(value);
        }
      }
    }
  }

  /// <summary>
  /// Reports SearchOpponent as the config key these prices belong to.
  /// </summary>
  internal override GameConfigKey Source {
    get {
      return GameConfigKey.SearchOpponent;
    }
  }
}
