/*
 * Removes the table's data from the character's guild data. The callback is never called.
 */
using System.Collections.Generic;

internal class UserDataRemoveAction : Action
{
	internal UserDataRemoveAction(Dictionary<string, object> tbl, System.EventHandler ev)
	{
		World.GetCharacter().guildData.RemoveUserData(tbl);
	}
}
