/*
 * Passes the table on, skipping null handlers and static-method handlers, whose Target is null.
 */
using System;
using System.Collections.Generic;

internal class TargetedTableAction : Action
{
	internal TargetedTableAction(Dictionary<string, object> ht_table, EventHandler e)
	{
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
