/*
 * Passes the list to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections;

internal class ListDispatchAction : Action
{
	internal ListDispatchAction(ArrayList tbl, EventHandler e)
	{
		if (e != null)
		{
			e(tbl, null);
		}
	}
}
