/*
 * Passes the dictionary to the callback as the sender, but only when a callback is given.
 */
using System.Collections.Generic;
using System;
using UnityEngine;



internal class DictionaryEventAction2 : Action
{
	internal DictionaryEventAction2(Dictionary<string, object> dic, EventHandler e)
	{
		if(e != null)
		{
			e(dic,null);
		}														
	}
}
