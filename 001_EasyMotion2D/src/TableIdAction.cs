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

	/// <summary>
	/// Opens the dialog whose id the server names; the other entries of the block fill the
	/// dialog's "&key" placeholders.
	/// </summary>
	private void Init()
	{
		Dictionary<string, string> prms = new Dictionary<string, string>();
		foreach (KeyValuePair<string, object> item in m_tbl)
		{
			if (item.Key != "id" && item.Value != null)
			{
				prms.Add(item.Key, item.Value.ToString());
			}
		}
		DialogManager.ShowDialogWindowNGUI(boss_id, prms, null);
	}
}
