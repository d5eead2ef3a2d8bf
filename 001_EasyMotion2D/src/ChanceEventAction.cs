/*
 * Passes the chance value, boxed, to the handler as its sender.
 */
using System;

internal class ChanceEventAction : Action
{
	internal ChanceEventAction(int chance, EventHandler ev)
	{
		if (ev != null)
		{
			ev(chance, null);
		}
	}
}
