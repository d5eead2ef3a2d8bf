/// <summary>
/// Passes the name string to the callback as the sender, if a callback is given.
/// </summary>
internal class NameEventAction : Action
{
	internal NameEventAction(string name, System.EventHandler e)
	{
		if(e != null)
		{
			e(name, null);
		}
	}
}
