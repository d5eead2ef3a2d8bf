/*
 * Applies a keyed building update from the server table to the current character, then notifies
 * the handler with no arguments.
 */
using System;
using System.Collections.Generic;

internal class CharacterUpdateAction : Action
{
	private EventHandler current;

	internal CharacterUpdateAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		CharacterInfo characterInfo = World.Instance.Character;
		characterInfo.SetBuildingByKey(tbl);
		this.current = evnt;
		if (this.current != null)
		{
			this.current(null, null);
		}
	}
}
