using System;
using System.Collections.Generic;

internal partial class TableStartAction : Action
{
	private Dictionary<string, object> m_tbl;

	private EventHandler m_evnt;

	/// <summary>
	/// Both fields must be set before ProcessTable runs.
	/// </summary>
	internal TableStartAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		this.m_evnt = evnt;
		this.m_tbl = tbl;
		this.ProcessTable();
	}

	/// <summary>
	/// The race block holds the races' default skills, stored like the races of the init answer,
	/// then handed to the callback.
	/// </summary>
	private void ProcessTable()
	{
		World.Instance.Character.SetItemsFromServer(m_tbl);
		if (m_evnt != null)
		{
			m_evnt(m_tbl, null);
		}
	}
}
