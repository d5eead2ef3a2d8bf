/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections.Generic;

internal class DictionaryNotifyAction2 : Action
{
	internal DictionaryNotifyAction2(Dictionary<string, object> dic, EventHandler ev)
	{
		if (ev != null)
		{
			ev(dic, null);
		}
	}
}
