/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections.Generic;

internal class DictionaryDispatchAction : Action
{
	internal DictionaryDispatchAction(Dictionary<string, object> dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
