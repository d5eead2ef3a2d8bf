using System;
using System.Collections.Generic;

internal class DictionaryUpdateAction : Action {
	/// <summary>
	/// The update is skipped when the character has no guildData, but the callback still runs.
	/// </summary>
	internal DictionaryUpdateAction(Dictionary<string, object> tbl, EventHandler ev) {
		if(World.GetCharacter().guildData != null) {
			World.GetCharacter().guildData.Update(tbl);
		}

		if(ev != null) {
			ev(tbl, null);
		}
	}
}
