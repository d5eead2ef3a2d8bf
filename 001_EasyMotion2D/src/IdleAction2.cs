/// <summary>
/// An action that does nothing; its constructor has no body.
/// </summary>
internal class IdleAction2 : Action
{
	internal IdleAction2()
	{
	}
}
