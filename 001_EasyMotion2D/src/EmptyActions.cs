/// <summary>
/// Five actions whose constructors do nothing. Constructing one runs only the Action base
/// constructor.
/// </summary>
internal class IdleAction : Action
{
	internal IdleAction()
	{
	}
}

internal class ResetAction : Action
{
	internal ResetAction()
	{
	}
}

internal class ClearAction : Action
{
	internal ClearAction()
	{
	}
}

internal class NullAction : Action
{
	internal NullAction()
	{
	}
}

internal class PassAction : Action
{
	internal PassAction()
	{
	}
}
