/*
 * Passes the object to the handler as sender, skipping a null handler.
 */
using System;

internal class ObjectEventAction : Action
{
	internal ObjectEventAction(object dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
