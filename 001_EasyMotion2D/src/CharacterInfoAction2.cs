/// <summary>
/// Applies a reply table to the world's character and then calls the handler with null arguments.
/// When there is no character, nothing is applied and the handler is not called.
/// </summary>
internal class CharacterInfoAction2 : Action
{
	internal CharacterInfoAction2(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table, global::System.EventHandler evnt, global::System.Boolean from_vars)
	{
		this.character = World.Instance.Character;
		if (this.character == null)
		{
			return;
		}
		this.character.ApplyTable(table, from_vars);
		if (evnt != null)
		{
			evnt((object)null, (global::System.EventArgs)null);
		}
	}

	private global::CharacterInfo character;
}
