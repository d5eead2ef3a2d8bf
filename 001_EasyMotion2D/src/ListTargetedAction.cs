/*
 * Passes the list on, skipping null handlers and static-method handlers, whose Target is null.
 */
using System;
using System.Collections;

internal class ListTargetedAction : Action
{
	internal ListTargetedAction(ArrayList ht_table, EventHandler e)
	{
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
