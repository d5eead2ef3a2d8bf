/*
 * Passes the list to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections;

internal class ArrayListEventAction : Action
{
	internal ArrayListEventAction(ArrayList list, EventHandler ev)
	{
		if (ev != null)
		{
			ev(list, null);
		}
	}
}
