/*
 * Passes the boolean to the handler as sender, skipping a null handler.
 */
using System;

internal class BoolEventAction : Action
{
	internal BoolEventAction(bool result, EventHandler e)
	{
		if (e != null)
		{
			e(result, null);
		}
	}
}
