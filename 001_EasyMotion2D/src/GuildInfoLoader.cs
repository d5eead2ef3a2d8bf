/*
 * Shows guild details in two steps. ShowGuildInfo queues a GetGuildPacket with OnGetGuild as its
 * callback. OnGetGuild, given a Guild as sender, loads GUIGuildInfo and initialises its
 * GuildInfoHandler with that guild.
 */
using System;
using UnityEngine;

internal class GuildInfoLoader
{
	public static void ShowGuildInfo(int guildId)
	{
		Packet p = new GetGuildPacket(guildId);
		ServerHandler.QueuePacket(p, OnGetGuild);
	}

	public static void OnGetGuild(object sender, EventArgs e)
	{
		if (sender == null || !(sender is Guild))
		{
			return;
		}
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIGuildInfo", PanelNames.bmq(), true, true);
		if (!(gameObject == null))
		{
			GuildInfoHandler component = gameObject.GetComponent<GuildInfoHandler>();
			if (!(component == null))
			{
				component.Init((Guild)sender);
			}
		}
	}
}
