/*
 * Loads a non-null table into PriceRegistry, then passes the table to the callback, even when it
 * is null.
 */
using System.Collections.Generic;

internal class InitTableAction : Action
{
	internal InitTableAction(Dictionary<string, object> tbl, System.EventHandler e)
	{
		if(tbl != null)
		{
			PriceRegistry.Init(tbl);
		}
		if(e != null)
		{
			e(tbl, null);
		}
	}
}
