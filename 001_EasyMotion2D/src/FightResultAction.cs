/*
 * Passes the fight result table to the handler as sender, first logging an error-level marker when
 * debug logging is on.
 */
using System;
using System.Collections.Generic;

internal class FightResultAction : Action
{
	private Dictionary<string, object> m_result;

	internal FightResultAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		if (World.UseDebugLog)
		{
			UnityEngine.Debug.LogError("ActionFightResult !!!!!!!! ");
		}
		if (evnt != null)
		{
			evnt(tbl, null);
		}
	}
}
