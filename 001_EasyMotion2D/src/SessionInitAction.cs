/*
 * Initialises the game settings from the session table, then notifies the handler without
 * arguments.
 */
using System;
using System.Collections.Generic;

internal class SessionInitAction : Action
{
	internal SessionInitAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		GameSettings.Init(tbl);
		if (ev != null)
		{
			ev(null, null);
		}
	}
}
