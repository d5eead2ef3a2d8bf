/*
 * Takes a table and a flag; its constructor runs no code.
 */
using System;
using System.Collections.Generic;

internal class TableIgnoreAction : Action
{
	internal TableIgnoreAction(Dictionary<string, object> ht_table, bool from_vars)
	{
	}
}
