/*
 * Passes the list to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections;

internal class ListRaiseAction : Action
{
	internal ListRaiseAction(ArrayList list, EventHandler e)
	{
		if (e != null)
		{
			e(list, null);
		}
	}
}
