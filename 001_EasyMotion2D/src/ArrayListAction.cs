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
}
