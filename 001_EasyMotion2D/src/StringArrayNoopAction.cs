/// <summary>
/// Takes a string array and ignores it; constructing it has no effect.
/// </summary>
internal class StringArrayNoopAction : Action
{
	internal StringArrayNoopAction(global::System.String[] arr)
	{
	}
}
