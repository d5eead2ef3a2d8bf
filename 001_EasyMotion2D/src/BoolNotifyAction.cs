/*
 * Invokes the given handler, if set, with the boxed bool as sender.
 */
using System;

internal class BoolNotifyAction : Action {
	internal BoolNotifyAction(bool sended, EventHandler e) {
		if(e != null) {
			e(sended, null);
		}
	}
}
