/// <summary>
/// Takes a string array and ignores it; constructing it has no effect.
/// </summary>
internal class StringArrayAction : Action
{
	internal StringArrayAction(global::System.String[] arr)
	{
	}
}
