/*
 * Passes the list to the callback as the sender when a callback is given, and otherwise does
 * nothing.
 */
using System;
using System.Collections;
using UnityEngine;

internal class TableEventAction : Action
{
	internal TableEventAction(ArrayList ht_table, EventHandler evnt)
	{
		if(evnt != null)
		{
			evnt(ht_table,null);
		}							
	}
}
//=============================================================================
