/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections.Generic;

internal class TableEventRaiseAction : Action
{
	internal TableEventRaiseAction(Dictionary<string, object> ht_table, EventHandler e)
	{
		if (e != null)
		{
			e(ht_table, null);
		}
	}
}
