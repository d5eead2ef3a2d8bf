/*
 * Passes the server table to the handler as sender, skipping a null handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

internal class DictionaryDataAction : Action
{
	internal DictionaryDataAction(Dictionary<string, object> dic, EventHandler e)
	{
		if (e != null)
		{
			e(dic, null);
		}
	}
}
