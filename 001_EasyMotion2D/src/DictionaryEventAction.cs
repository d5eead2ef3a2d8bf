/*
 * Invokes the given handler, if set, with the dictionary as its sender.
 */
using System;
using System.Collections.Generic;

internal class DictionaryEventAction : Action {
	internal DictionaryEventAction(Dictionary<string, object> ht_table, EventHandler evnt) {
		if(evnt != null) {
			evnt(ht_table, null);
		}
	}
}
