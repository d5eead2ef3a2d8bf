using System.Collections.Generic;

internal partial class TableIdAction : Action
{
	private int boss_id;
	private Dictionary<string,object> m_tbl;

	/// <summary>
	/// A missing id leaves boss_id at 0 before Init runs.
	/// </summary>
	internal TableIdAction(Dictionary<string,object> table)
	{
		if(table.ContainsKey("id")){
			boss_id = (int)table["id"];
		}
		m_tbl = table;
		Init();
	}
}
