/*
 * Passes the integer, boxed, to the handler as its sender.
 */
using System;

internal class IntEventAction : Action
{
	internal IntEventAction(int arm, EventHandler e)
	{
		if (e != null)
		{
			e(arm, null);
		}
	}
}
