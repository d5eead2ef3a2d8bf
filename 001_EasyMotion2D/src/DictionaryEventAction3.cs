/*
 * Passes the server table to the handler as sender, skipping null handlers.
 */
using System;
using System.Collections.Generic;

internal class DictionaryEventAction3 : Action
{
	internal DictionaryEventAction3(Dictionary<string, object> dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
