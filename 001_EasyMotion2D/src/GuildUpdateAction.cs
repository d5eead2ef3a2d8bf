using System;
using System.Collections.Generic;

/// <summary>
/// Builds or updates a Guild from the table; the handler receives the new Guild, or null.
/// </summary>
internal class GuildUpdateAction : Action
{
	internal GuildUpdateAction(Dictionary<string, object> tbl, EventHandler ev)
	{
		Guild guild = null;
		if (tbl.ContainsKey("id") && tbl.ContainsKey("creator_id"))
		{
			// The guild is ours if its id matches GetGuildId(), or if GetGuildId() is 0 and we created it.
			if ((int)tbl["id"] == World.GetCharacter().GetGuildId() || World.GetCharacter().GetGuildId() == 0 && (int)tbl["creator_id"] == World.GetCharacter().m_UserID_int)
			{
				if (World.CurrentGuild == null)
				{
					guild = new Guild(tbl, EPoliticalSide.self);
					World.CurrentGuild = guild;
				}
				else
				{
					// When the guild is updated in place, guild stays null, so the handler
					// receives null.
					World.CurrentGuild.Update(tbl);
				}
			}
			else
			{
				guild = new Guild(tbl, EPoliticalSide.opponent);
			}
		}
		if (ev != null)
		{
			ev(guild, null);
		}
	}
}
