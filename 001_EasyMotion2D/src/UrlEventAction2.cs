/*
 * Passes the url to the handler as sender, skipping a null handler.
 */
using System;

internal class UrlEventAction2 : Action
{
	internal UrlEventAction2(string url, EventHandler evnt)
	{
		if (evnt != null)
		{
			evnt(url, null);
		}
	}
}
