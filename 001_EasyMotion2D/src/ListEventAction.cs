/*
 * Passes the list to the callback as the sender, when a callback is given.
 */
using System.Collections;

internal class ListEventAction : Action
{
	internal ListEventAction(ArrayList ht_table, System.EventHandler evnt)
	{
		if(evnt != null)
		{
			evnt(ht_table, null);
		}
	}
}
