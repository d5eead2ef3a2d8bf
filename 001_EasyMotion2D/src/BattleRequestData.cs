/*
 * Bundles one battle request: the packet sent, its response, the character, the resulting log, a
 * callback and a done flag that starts false.
 */
using System.Collections.Generic;


using UnityEngine;

internal class BattleRequestData {
  internal Dictionary<string, object> Response;
  internal CharacterInfo Character;
  internal Packet Request;
  internal bool IsDone = false;
  internal ClickBinding Callback;
  internal BattleLog Log;
  public BattleRequestData() {
  }
}
