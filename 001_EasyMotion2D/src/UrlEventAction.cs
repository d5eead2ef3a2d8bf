/// <summary>
/// Passes the URL string to the callback as the sender, if a callback is given.
/// </summary>
internal class UrlEventAction : Action
{
	internal UrlEventAction(string _url, System.EventHandler e)
	{
		if(e != null)
		{
			e(_url, null);
		}
	}
}
