/*
 * Passes the boolean to the handler as sender, skipping a null handler.
 */
using System;

internal class BoolRaiseAction : Action
{
	internal BoolRaiseAction(bool rez, EventHandler evnt)
	{
		if (evnt != null)
		{
			evnt(rez, null);
		}
	}
}
