/*
 * Passes the list to the handler as sender, skipping a null handler.
 */
using System;
using System.Collections;

internal class ListHandlerAction : Action
{
	internal ListHandlerAction(ArrayList dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
