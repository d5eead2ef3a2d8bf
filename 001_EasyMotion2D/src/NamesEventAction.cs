/*
 * Passes the names list to the callback as the sender, if a callback is given.
 */
using System.Collections;

internal class NamesEventAction : Action
{
	internal NamesEventAction(ArrayList names, System.EventHandler e)
	{
		if(e != null)
		{
			e(names, null);
		}
	}
}
