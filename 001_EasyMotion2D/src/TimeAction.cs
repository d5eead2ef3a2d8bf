/*
 * Sets the server time from the given value, then notifies the handler.
 */
using System;

internal class TimeAction : Action
{
	internal TimeAction(int time, EventHandler evnt, bool from_vars)
	{
		World.SetServerTime((double)time);
		if (evnt != null)
		{
			evnt(null, null);
		}
	}
}
