using System.Collections;

internal partial class ArrayListAction : Action
{
	private ArrayList items;
	private System.EventHandler callback;

	internal ArrayListAction(ArrayList tbl, System.EventHandler e)
	{
		items = tbl;
		callback = e;
		Process();
	}

	/// <summary>
	/// Hands the list (the merchant's items) to the callback as the sender.
	/// </summary>
	private void Process()
	{
		if (callback != null)
		{
			callback(items, null);
		}
	}
}
