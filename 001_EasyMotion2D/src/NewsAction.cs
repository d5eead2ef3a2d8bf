using System;
using System.Collections.Generic;

internal class NewsAction : Action
{
	/// <summary>
	/// Shows the news table as a message dialog through the NewsEx coroutine, then passes the table
	/// to a handler that has a target.
	/// </summary>
	internal NewsAction(Dictionary<string, object> ht_table, EventHandler e)
	{
		MessageDialog dialog = new MessageDialog(ht_table);
		World.Instance.StartNamedCoroutine("NewsEx", dialog);
		if (e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
