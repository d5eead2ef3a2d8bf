/*
 * Passes the dictionary as sender to the handler when one is given.
 */
using System;
using System.Collections.Generic;

internal class DictionaryNotifyAction : Action {
	internal DictionaryNotifyAction(Dictionary<string, object> dic, EventHandler ev) {
		if(ev != null) {
			ev(dic, null);
		}
	}
}
