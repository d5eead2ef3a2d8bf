/// <summary>
/// Passes the list to the handler as sender, with null arguments, when a handler is given.
/// </summary>
internal class ArrayListAction2 : Action
{
	internal ArrayListAction2(global::System.Collections.ArrayList tbl, global::System.EventHandler ev)
	{
		if (ev != null)
		{
			ev((object)tbl, (global::System.EventArgs)null);
		}
	}
}
