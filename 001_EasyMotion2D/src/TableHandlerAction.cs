/*
 * Keeps the table and handler in fields, then passes the table to the handler as sender when a
 * handler is given.
 */
using System;
using System.Collections.Generic;

internal class TableHandlerAction : Action
{
	private Dictionary<string, object> m_settings;

	private EventHandler m_evnt;

	internal TableHandlerAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		this.m_evnt = evnt;
		this.m_settings = tbl;
		if (this.m_evnt != null)
		{
			this.m_evnt(this.m_settings, null);
		}
	}
}
