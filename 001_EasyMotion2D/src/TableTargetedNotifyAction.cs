/*
 * Passes the table on, skipping a null handler and static-method handlers, whose Target is null.
 */
using System;
using System.Collections.Generic;

internal class TableTargetedNotifyAction : Action
{
	internal TableTargetedNotifyAction(Dictionary<string, object> ht_table, EventHandler e)
	{
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
