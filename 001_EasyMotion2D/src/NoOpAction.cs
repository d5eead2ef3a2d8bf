/// <summary>
/// Ignores its table and handler; the constructor runs no code.
/// </summary>
internal class NoOpAction : Action
{
	internal NoOpAction(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> dic, global::System.EventHandler ev)
	{
	}
}
