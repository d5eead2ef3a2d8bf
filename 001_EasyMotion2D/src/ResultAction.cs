/*
 * The two-argument form passes the boolean result to the handler as sender.
 */
using System;

internal class ResultAction : Action
{
	internal ResultAction(bool res, EventHandler ev)
	{
		if (ev != null)
		{
			ev(res, null);
		}
	}

	internal ResultAction(bool res, EventHandler ev, bool ignore)
	{
	}
}
