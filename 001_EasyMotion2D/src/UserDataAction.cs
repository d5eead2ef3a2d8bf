/*
 * Adds the table to the character's guild data. The callback is never called.
 */
using System.Collections.Generic;

internal class UserDataAction : Action
{
	internal UserDataAction(Dictionary<string, object> tbl, System.EventHandler ev)
	{
		World.GetCharacter().guildData.AddUserData(tbl);
	}
}
