/*
 * Applies a server table to the world's character, passing on the callback and the from_vars flag.
 */
using System.Collections.Generic;

internal class CharacterInfoAction : Action
{
	internal CharacterInfoAction(Dictionary<string, object> tbl, System.EventHandler evnt, bool from_vars)
	{
		CharacterInfo character = World.GetCharacter();
		character.ApplyCharacterTable(tbl, evnt, from_vars);
	}
}
