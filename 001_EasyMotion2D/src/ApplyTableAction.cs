using System.Collections.Generic;

internal partial class ApplyTableAction : Action
{
	/// <summary>
	/// Applies the table, then fires the callback with no data.
	/// </summary>
	internal ApplyTableAction(Dictionary<string, object> tbl, System.EventHandler e)
	{
		ApplyTable(tbl);
		if(e != null)
		{
			e(null, null);
		}
	}
}
