/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections.Generic;

internal class TableNotifyAction : Action
{
	internal TableNotifyAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		if (ev != null)
		{
			ev(tbl, null);
		}
	}
}
