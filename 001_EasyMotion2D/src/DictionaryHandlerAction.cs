/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections.Generic;

internal class DictionaryHandlerAction : Action
{
	internal DictionaryHandlerAction(Dictionary<string, object> dic, EventHandler ev)
	{
		if (ev != null)
		{
			ev(dic, null);
		}
	}
}
