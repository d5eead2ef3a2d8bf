/// <summary>
/// An action that does nothing; its constructor has no body.
/// </summary>
internal class EmptyAction : Action
{
	internal EmptyAction()
	{
	}
}
