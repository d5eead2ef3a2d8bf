/*
 * Builds an item from the server JSON table, updates the character's bag with it, then hands the
 * item to the handler.
 */
using System;
using System.Collections.Generic;

internal class ItemAction2 : Action
{
	internal ItemAction2(Dictionary<string, object> tbl, EventHandler evnt)
	{
		Item item = null;
		item = Item.FromJson(tbl);
		World.Instance.Character.GetItemBag().UpdateItemFromServer(item);
		if (evnt != null)
		{
			evnt(item, null);
		}
	}
}
