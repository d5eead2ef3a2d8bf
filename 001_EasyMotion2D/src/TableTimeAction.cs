/*
 * Notifies the handler with no arguments; the table and the flag are not read.
 */
using System;
using System.Collections.Generic;

internal class TableTimeAction : Action
{
	internal TableTimeAction(Dictionary<string, object> tbl, EventHandler evnt, bool from_vars)
	{
		if (evnt != null)
		{
			evnt(null, null);
		}
	}
}
