/*
 * Invokes the given handler, if set, with the list as its sender.
 */
using System;
using System.Collections;

internal class ArrayListNotifyAction : Action {
	internal ArrayListNotifyAction(ArrayList list, EventHandler ev) {
		if(ev != null) {
			ev(list, null);
		}
	}
}
