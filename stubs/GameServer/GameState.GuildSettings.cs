// Stand-in for the game's server: the guilds (their buildings, treasury, members, join requests, chat and info board)
// and the player's own settings that the server keeps (Handlers.GuildSettings.cs).
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Error codes of the guild's commands (ServerErrorCode in the client).
	/// </summary>
	internal static class GuildError
	{
		internal const int GLOBAL_NOT_ENOUGH_MONEY1 = 10000;
		internal const int GLOBAL_NOT_ENOUGH_MONEY2 = 10001;
		internal const int GUILD_ALREADY_IN_GUILD = 13400;
		internal const int GUILD_NAME_IS_BUSY = 13401;
		internal const int GUILD_NAME_IS_TOO_LONG = 13402;
		internal const int GUILD_NAME_IS_TOO_SHORT = 13403;
		internal const int GUILD_NOT_EXISTS = 13404;
		internal const int GUILD_LOW_LEVEL_FOR_CREATION = 13405;
		internal const int GUILD_NAME_CONTAINS_SPECIAL_SYMBOLS = 13406;
		internal const int GUILD_DESC_IS_TOO_LONG = 13407;
		internal const int GUILD_UPDATE_PERMISSION_NOT_ALLOW = 13410;
		internal const int GUILD_REQUEST_ALREADY_SENT = 13411;
		internal const int GUILD_USER_NOT_IN_GUILD = 13412;
		internal const int GUILD_WRONG_FLAG_DATA = 13413;
		internal const int GUILD_NOT_ENOUGH_MONEY1 = 13421;
		internal const int GUILD_NOT_ENOUGH_MONEY2 = 13422;
		internal const int GUILD_REQUEST_LIMIT = 13423;
	}

	internal partial class Character
	{
		// 0 while the hero is in no guild.
		internal int GuildId;
		// "Allow friend requests" of the settings (player/change_is_friendly).
		internal bool IsFriendly = true;
	}

	/// <summary>
	/// A guild. Its buildings start at level 0; the upgrade tables (Handlers.GuildSettings.cs) give what each level
	/// brings and what the next one costs from the guild's treasury.
	/// </summary>
	internal class Guild
	{
		internal int Id;
		internal string Name = string.Empty;
		internal string Description = string.Empty;
		internal string Flag = string.Empty;
		internal int CreatorId;
		// The vice-leader, 0 for none.
		internal int AlternateId;
		// Whether the guild takes join requests.
		internal bool IsSummon = true;
		internal int BarrackLevel;
		internal int HqLevel;
		internal int WallLevel;
		// The treasury: gold and shrooms.
		internal int Money1;
		internal int Money2;
		internal int Fame;
		// Account ids, the creator first.
		internal List<int> Members = new List<int>();
		// Account ids of the players who asked to join.
		internal List<int> Requests = new List<int>();
		// Each as GuildChatHandler.ParseMessage reads it.
		internal List<Dictionary<string, object>> Messages = new List<Dictionary<string, object>>();
		internal List<Payment> Payments = new List<Payment>();
		// Each as GuildInfoBoardTools.FillEventLine reads it, newest last.
		internal List<Dictionary<string, object>> Events = new List<Dictionary<string, object>>();
	}

	/// <summary>
	/// One payment into a guild's treasury.
	/// </summary>
	internal class Payment
	{
		internal int UserId;
		internal int Money1;
		internal int Money2;
		internal DateTime Time;
	}

	internal partial class GameState
	{
		private readonly List<Guild> m_Guilds = new List<Guild>();
		private int m_LastMessageId;

		internal List<Guild> Guilds
		{
			get { return m_Guilds; }
		}

		internal Guild CreateGuild()
		{
			Guild guild = new Guild();
			guild.Id = m_Guilds.Count == 0 ? 1 : m_Guilds[m_Guilds.Count - 1].Id + 1;
			m_Guilds.Add(guild);
			return guild;
		}

		internal Guild FindGuild(int id)
		{
			return m_Guilds.Find(g => g.Id == id);
		}

		internal void RemoveGuild(Guild guild)
		{
			m_Guilds.Remove(guild);
		}

		/// <summary>
		/// Whether another guild already bears the name (names compare without case).
		/// </summary>
		internal bool IsGuildNameTaken(string name, Guild except)
		{
			return m_Guilds.Exists(g => g != except && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Whether the account has an open session (a guild member shown as online).
		/// </summary>
		internal bool IsOnline(Account account)
		{
			return m_Sessions.ContainsValue(account);
		}

		internal int NextMessageId()
		{
			return ++m_LastMessageId;
		}
	}
}
