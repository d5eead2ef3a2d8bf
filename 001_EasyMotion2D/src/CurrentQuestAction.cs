/*
 * Passes the quest dictionary to the callback as the sender. When World.UseDebugLog is on, it logs
 * warnings first.
 */
using System.Collections.Generic;

internal class CurrentQuestAction : Action
{
	internal CurrentQuestAction(Dictionary<string, object> dic, System.EventHandler e)
	{
		if (World.UseDebugLog)
		{
			UnityEngine.Debug.LogWarning("ActionGetCurrentQuest.....");
		}
		if (e != null)
		{ 
			if (World.UseDebugLog)
			{
				UnityEngine.Debug.LogWarning("ActionGetCurrentQuest..... EVENT");
			}
			e(dic,null);
		}
	}
}
