/*
 * Passes either a dictionary or a list table to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class TableDispatchAction : Action
{
	internal TableDispatchAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		if (ev != null)
		{
			ev(tbl, null);
		}
	}

	internal TableDispatchAction(ArrayList tbl, EventHandler ev)
	{
		if (ev != null)
		{
			ev(tbl, null);
		}
	}
}
