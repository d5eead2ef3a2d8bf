/// <summary>
/// Screen progress states, from invalid at 0 through init to done.
/// </summary>
public enum EScreenProgress
{
	invalid = 0,
	init = 1,
	done = 2,
}
