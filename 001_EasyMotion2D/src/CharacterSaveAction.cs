/*
 * Stores the server's buildings table on the current character, then raises the static before-save
 * hook, the after-save hook and the caller's handler, in that order. Each is called with no
 * arguments, and any that is null is skipped.
 */
using System;
using System.Collections.Generic;

internal class CharacterSaveAction : Action
{
	private EventHandler current;

	internal static EventHandler beforeSaveHandler;

	internal static EventHandler afterSaveHandler;

	static CharacterSaveAction()
	{
	}

	internal CharacterSaveAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		CharacterInfo characterInfo = World.Instance.Character;
		characterInfo.SetBuildingsInfo(tbl);
		if (CharacterSaveAction.beforeSaveHandler != null)
		{
			CharacterSaveAction.beforeSaveHandler(null, null);
		}
		if (CharacterSaveAction.afterSaveHandler != null)
		{
			CharacterSaveAction.afterSaveHandler(null, null);
		}
		this.current = evnt;
		if (this.current != null)
		{
			this.current(null, null);
		}
	}
}
