/*
 * Passes the list only to a callback bound to an instance, not to a static method.
 */
using System.Collections;

internal class TargetedEventAction : Action
{
	internal TargetedEventAction(ArrayList ht_table, System.EventHandler e)
	{
		if(e != null && e.Target != null)
		{
			e(ht_table, null);
		}
	}
}
