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
}
