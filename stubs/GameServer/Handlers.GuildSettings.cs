// Stand-in for the game's server: the guild's commands (find, create, join, the hall, members and recruiting, the HQ,
// walls and upgrades, the treasury, the guild chat and the guild's info board) and the settings the server keeps
// (allow friend requests). Answers take the shapes of the client's readers: GuildUpdateAction (guild), GuildController
// and the guild screens' handlers (guild_list, guild_members, guild_requests, treasury_index, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GameServer
{
	internal partial class Handlers
	{
		// The creation price in shrooms (prices: guild_create_price; the client also takes it as the level needed).
		private const int GUILD_CREATE_PRICE = 10;
		// The level a guild's creator needs (the client's text 1376 names it).
		private const int GUILD_MIN_LEVEL = 10;
		private const int GUILDS_PER_PAGE = 20;
		private const int MESSAGES_PER_PAGE = 20;
		// GuildMemberController: 2 leader, 1 vice-leader, 0 member.
		private const int POSITION_LEADER = 2;
		private const int POSITION_VICE = 1;
		// GuildInfoBoardTools.FillEventLine: the events' action_id.
		private const int EVENT_BUILDING = 1;
		private const int EVENT_PAYMENT = 2;
		private const int EVENT_ACCEPTED = 3;
		private const int EVENT_REQUEST_REMOVED = 4;
		private const int EVENT_KICKED = 5;
		private const int EVENT_VICE_SET = 6;
		private const int EVENT_VICE_REMOVED = 7;
		private const int EVENT_OPENED = 8;
		private const int EVENT_EDITED = 9;

		// The upgrade tables of the guild buildings (the client's DefenceTable, PointsPerHourTable and UnitTable read
		// them): one row per level from 0, with what the level gives and the treasury's price of the next one ("-" at
		// the top level). The headquarters' second column, points_per_hour by the client's table, is read as hours by
		// its screen (GUIguildHqHandler): the hours the headquarters take to gather their max_points war points.
		private static readonly Dictionary<string, string> m_GuildTables = new Dictionary<string, string>
		{
			{ "guild_wall", "level;defence;money1;money2\n0;0;100;0\n1;5;300;5\n2;10;600;10\n3;15;1000;20\n4;20;-;-" },
			{ "guild_hq", "level;points_per_hour;max_points;money1;money2\n0;24;24;150;0\n1;20;48;400;5\n2;16;72;800;10\n3;12;96;1500;20\n4;8;120;-;-" },
			{ "guild_barrack", "level;units;money1;money2\n0;5;200;0\n1;10;500;5\n2;15;1000;10\n3;20;2000;20\n4;25;-;-" }
		};

		private void RegisterGuildSettings()
		{
			m_Table.Add("guild/list", GuildList);
			m_Table.Add("player/guild_requests", PlayerGuildRequests);
			m_Table.Add("guild/create", GuildCreate);
			m_Table.Add("guild/get_guild", GetGuild);
			m_Table.Add("guild/get_upgrade_data", GuildUpgradeData);
			m_Table.Add("guild/send_guild_request", SendGuildRequest);
			m_Table.Add("guild/delete_guild_request", DeleteGuildRequest);
			m_Table.Add("guild/request_list", GuildRequestList);
			m_Table.Add("guild/accept_guild_request", AcceptGuildRequest);
			m_Table.Add("guild/kick_user", KickGuildUser);
			m_Table.Add("guild/set_alternate", SetGuildAlternate);
			m_Table.Add("guild/delete_alternate", DeleteGuildAlternate);
			m_Table.Add("guild/enable_summon", EnableGuildSummon);
			m_Table.Add("guild/disable_summon", DisableGuildSummon);
			m_Table.Add("guild/left_guild", LeaveGuild);
			m_Table.Add("guild/members", GuildMembers);
			m_Table.Add("guild/update", UpdateGuild);
			m_Table.Add("guild/upgrade", UpgradeGuildBuilding);
			m_Table.Add("guild/put_money", GuildPutMoney);
			m_Table.Add("guild/treasury_index", GuildTreasuryIndex);
			m_Table.Add("guild/get_payment_contribution", GuildContribution);
			m_Table.Add("guild/info_board", GuildInfoBoard);
			m_Table.Add("guild_chat/get_messages", GuildMessages);
			m_Table.Add("guild_chat/get_new_messages", GetNewGuildMessages);
			m_Table.Add("guild_chat/post_message", GuildChatPost);
			m_Table.Add("player/change_is_friendly", ChangeFriendly);
		}

		/// <summary>
		/// The user table's guild and settings keys: guild_id (a change makes the client fetch its guild) and
		/// is_friendly.
		/// </summary>
		private static void AddGuildSettingsKeys(Character hero, Dictionary<string, object> user)
		{
			user.Add("guild_id", hero.GuildId);
			user.Add("is_friendly", hero.IsFriendly);
		}

		#region Guild helpers

		/// <summary>
		/// The guild as GuildController.parseGuildInfo reads it.
		/// </summary>
		private Dictionary<string, object> GuildTable(Guild guild)
		{
			Account creator = m_State.FindById(guild.CreatorId);
			return new Dictionary<string, object>
			{
				{ "id", guild.Id },
				{ "name", guild.Name },
				{ "description", guild.Description },
				{ "flag", guild.Flag },
				{ "creator_id", guild.CreatorId },
				{ "creator_name", creator == null ? string.Empty : creator.Hero.Name },
				{ "members_count", guild.Members.Count },
				{ "members_max_count", MaxMembers(guild) },
				{ "is_summon", guild.IsSummon },
				{ "barrack_lvl", guild.BarrackLevel },
				{ "hq_lvl", guild.HqLevel },
				{ "wall_lvl", guild.WallLevel },
				{ "money1", guild.Money1 },
				{ "money2", guild.Money2 },
				{ "fame", guild.Fame },
				{ "active_war", false },
				{ "war_points", 0 },
				{ "war_points_per_our", int.Parse(GuildTableCell("guild_hq", guild.HqLevel, 2), CultureInfo.InvariantCulture) / int.Parse(GuildTableCell("guild_hq", guild.HqLevel, 1), CultureInfo.InvariantCulture) }
			};
		}

		private static Dictionary<string, object> GuildAnswer(Dictionary<string, object> guild)
		{
			return Vars(new Dictionary<string, object> { { "guild", guild } });
		}

		/// <summary>
		/// The guild and the user table together, in the array form of vars (beside a user table, the object form
		/// would not hand the guild on).
		/// </summary>
		private static Dictionary<string, object> GuildAndUserAnswer(Dictionary<string, object> guild, Account account)
		{
			return Vars(new List<object>
			{
				new Dictionary<string, object> { { "guild", guild } },
				new Dictionary<string, object> { { "user", UserTable(account) } }
			});
		}

		/// <summary>
		/// A cell of a guild building's upgrade table: the row of the level, the column by number.
		/// </summary>
		private static string GuildTableCell(string building, int level, int column)
		{
			string[] rows = m_GuildTables[building].Split('\n');
			return rows[level + 1].Split(';')[column];
		}

		private static int GuildMaxLevel(string building)
		{
			return m_GuildTables[building].Split('\n').Length - 2;
		}

		private static int MaxMembers(Guild guild)
		{
			return int.Parse(GuildTableCell("guild_barrack", guild.BarrackLevel, 1), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The guild of the session's hero, or the error to answer.
		/// </summary>
		private Dictionary<string, object> OwnGuild(Request request, out Guild guild)
		{
			guild = null;
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			guild = m_State.FindGuild(request.Account.Hero.GuildId);
			return guild == null ? Error(GuildError.GUILD_USER_NOT_IN_GUILD) : null;
		}

		/// <summary>
		/// The guild of the session's hero when the hero leads it (its creator or vice-leader), or the error.
		/// </summary>
		private Dictionary<string, object> LedGuild(Request request, out Guild guild)
		{
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error == null && guild.CreatorId != request.Account.Id && guild.AlternateId != request.Account.Id)
			{
				error = Error(GuildError.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			}
			return error;
		}

		private void AddGuildEvent(Guild guild, int action, Dictionary<string, object> fields)
		{
			fields.Add("action_id", action);
			fields.Add("created_at", Now());
			guild.Events.Add(fields);
		}

		private string HeroName(int accountId)
		{
			Account account = m_State.FindById(accountId);
			return account == null ? string.Empty : account.Hero.Name;
		}

		/// <summary>
		/// A player who joins a guild has no other requests left.
		/// </summary>
		private void DropRequests(int accountId)
		{
			foreach (Guild guild in m_State.Guilds)
			{
				guild.Requests.Remove(accountId);
			}
		}

		private static bool IsValidGuildName(string name)
		{
			return Regex.IsMatch(name, "^[a-zA-Z0-9]{3,15}$");
		}

		private static bool IsValidFlag(string flag)
		{
			return Regex.IsMatch(flag, "^[0-9a-fA-F]{8}$");
		}

		private static int Pages(int count, int perPage)
		{
			return Math.Max(1, (count + perPage - 1) / perPage);
		}

		#endregion

		#region Find, create, join

		/// <summary>
		/// guild/list/: a page of the guilds, by fame then age, as guild_list: {"total_pages", "list":
		/// [{"guild": {...}}]}.
		/// </summary>
		private Dictionary<string, object> GuildList(Request request)
		{
			List<Guild> guilds = new List<Guild>(m_State.Guilds);
			guilds.Sort((a, b) => a.Fame != b.Fame ? b.Fame.CompareTo(a.Fame) : a.Id.CompareTo(b.Id));
			int page = Math.Max(1, IntField(request, "page"));
			List<object> list = new List<object>();
			for (int i = (page - 1) * GUILDS_PER_PAGE; i < guilds.Count && i < page * GUILDS_PER_PAGE; i++)
			{
				list.Add(new Dictionary<string, object> { { "guild", GuildTable(guilds[i]) } });
			}
			Dictionary<string, object> answer = new Dictionary<string, object>
			{
				{ "total_pages", Pages(guilds.Count, GUILDS_PER_PAGE) },
				{ "list", list }
			};
			return Vars(new Dictionary<string, object> { { "guild_list", answer } });
		}

		/// <summary>
		/// player/guild_requests/: the ids of the guilds the player asked to join, user_guild_requests.
		/// </summary>
		private Dictionary<string, object> PlayerGuildRequests(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<object> ids = new List<object>();
			foreach (Guild guild in m_State.Guilds)
			{
				if (guild.Requests.Contains(request.Account.Id))
				{
					ids.Add(guild.Id);
				}
			}
			return Vars(new Dictionary<string, object> { { "user_guild_requests", ids } });
		}

		/// <summary>
		/// guild/create/: name, desc, flag. The hero must be in no guild, of the level the price names, and able to
		/// pay it in shrooms; the new guild is led by the hero. Answers the guild and the user table.
		/// </summary>
		private Dictionary<string, object> GuildCreate(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			string name = (request.Get("name") ?? string.Empty).Trim();
			string desc = request.Get("desc") ?? string.Empty;
			string flag = request.Get("flag") ?? string.Empty;
			if (hero.GuildId != 0)
			{
				return Error(GuildError.GUILD_ALREADY_IN_GUILD);
			}
			if (hero.Level < GUILD_MIN_LEVEL)
			{
				return Error(GuildError.GUILD_LOW_LEVEL_FOR_CREATION);
			}
			if (hero.Money2 < GUILD_CREATE_PRICE)
			{
				return Error(GuildError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			error = CheckGuildFields(name, desc, flag, null);
			if (error != null)
			{
				return error;
			}
			Guild guild = m_State.CreateGuild();
			guild.Name = name;
			guild.Description = desc;
			guild.Flag = flag.ToLowerInvariant();
			guild.CreatorId = request.Account.Id;
			guild.Members.Add(request.Account.Id);
			hero.Money2 -= GUILD_CREATE_PRICE;
			hero.GuildId = guild.Id;
			DropRequests(request.Account.Id);
			return GuildAndUserAnswer(GuildTable(guild), request.Account);
		}

		/// <summary>
		/// The checks of a guild's name, description and flag (the client's own: 3 to 15 letters or digits, at
		/// most 250 characters, an 8-digit hex flag), then a free name.
		/// </summary>
		private Dictionary<string, object> CheckGuildFields(string name, string desc, string flag, Guild except)
		{
			if (name.Length < 3)
			{
				return Error(GuildError.GUILD_NAME_IS_TOO_SHORT);
			}
			if (name.Length > 15)
			{
				return Error(GuildError.GUILD_NAME_IS_TOO_LONG);
			}
			if (!IsValidGuildName(name))
			{
				return Error(GuildError.GUILD_NAME_CONTAINS_SPECIAL_SYMBOLS);
			}
			if (desc.Length > 250)
			{
				return Error(GuildError.GUILD_DESC_IS_TOO_LONG);
			}
			if (!IsValidFlag(flag))
			{
				return Error(GuildError.GUILD_WRONG_FLAG_DATA);
			}
			if (m_State.IsGuildNameTaken(name, except))
			{
				return Error(GuildError.GUILD_NAME_IS_BUSY);
			}
			return null;
		}

		/// <summary>
		/// guild/get_guild/: the guild of the id, or with none the hero's own.
		/// </summary>
		private Dictionary<string, object> GetGuild(Request request)
		{
			int id = IntField(request, "id");
			if (id == 0)
			{
				Guild own;
				Dictionary<string, object> error = OwnGuild(request, out own);
				return error ?? GuildAnswer(GuildTable(own));
			}
			Guild guild = m_State.FindGuild(id);
			return guild == null ? Error(GuildError.GUILD_NOT_EXISTS) : GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/get_upgrade_data/: the guild buildings' upgrade tables, upgrade_tables (TableApplyAction).
		/// </summary>
		private Dictionary<string, object> GuildUpgradeData(Request request)
		{
			Dictionary<string, object> tables = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> table in m_GuildTables)
			{
				tables.Add(table.Key, table.Value);
			}
			return Vars(new Dictionary<string, object> { { "upgrade_tables", tables } });
		}

		/// <summary>
		/// guild/send_guild_request/: guild_id. A hero in no guild asks to join a guild that takes requests.
		/// </summary>
		private Dictionary<string, object> SendGuildRequest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Guild guild = m_State.FindGuild(IntField(request, "guild_id"));
			if (guild == null || !guild.IsSummon)
			{
				return Error(GuildError.GUILD_NOT_EXISTS);
			}
			if (request.Account.Hero.GuildId != 0)
			{
				return Error(GuildError.GUILD_ALREADY_IN_GUILD);
			}
			if (guild.Requests.Contains(request.Account.Id))
			{
				return Error(GuildError.GUILD_REQUEST_ALREADY_SENT);
			}
			guild.Requests.Add(request.Account.Id);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// guild/delete_guild_request/: with guild_id the player takes back a request; with user_id the leader
		/// turns one down.
		/// </summary>
		private Dictionary<string, object> DeleteGuildRequest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			if (!string.IsNullOrEmpty(request.Get("guild_id")))
			{
				Guild guild = m_State.FindGuild(IntField(request, "guild_id"));
				if (guild == null)
				{
					return Error(GuildError.GUILD_NOT_EXISTS);
				}
				guild.Requests.Remove(request.Account.Id);
				return CurrentUser(request.Account);
			}
			Guild led;
			error = LedGuild(request, out led);
			if (error != null)
			{
				return error;
			}
			int userId = IntField(request, "user_id");
			if (led.Requests.Remove(userId))
			{
				AddGuildEvent(led, EVENT_REQUEST_REMOVED, new Dictionary<string, object>
				{
					{ "member_name", HeroName(userId) },
					{ "creator_name", request.Account.Hero.Name }
				});
			}
			return CurrentUser(request.Account);
		}

		#endregion

		#region Hall, members and recruiting

		/// <summary>
		/// guild/request_list/: a page of the players asking to join the hero's guild, guild_requests: {"list":
		/// [{user_id, user_level, user_name}], "pages"}; no list when there is none.
		/// </summary>
		private Dictionary<string, object> GuildRequestList(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			int page = Math.Max(1, IntField(request, "page"));
			List<object> list = new List<object>();
			for (int i = (page - 1) * GUILDS_PER_PAGE; i < guild.Requests.Count && i < page * GUILDS_PER_PAGE; i++)
			{
				Account account = m_State.FindById(guild.Requests[i]);
				list.Add(new Dictionary<string, object>
				{
					{ "user_id", account.Id },
					{ "user_level", account.Hero.Level },
					{ "user_name", account.Hero.Name }
				});
			}
			Dictionary<string, object> answer = new Dictionary<string, object> { { "pages", Pages(guild.Requests.Count, GUILDS_PER_PAGE) } };
			if (list.Count > 0)
			{
				answer.Add("list", list);
			}
			return Vars(new Dictionary<string, object> { { "guild_requests", answer } });
		}

		/// <summary>
		/// guild/accept_guild_request/: user_id. The leader takes the player in while the barracks have room.
		/// </summary>
		private Dictionary<string, object> AcceptGuildRequest(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			int userId = IntField(request, "user_id");
			Account account = m_State.FindById(userId);
			if (account == null || !guild.Requests.Contains(userId))
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			if (account.Hero.GuildId != 0)
			{
				guild.Requests.Remove(userId);
				return Error(GuildError.GUILD_ALREADY_IN_GUILD);
			}
			if (guild.Members.Count >= MaxMembers(guild))
			{
				return Error(GuildError.GUILD_REQUEST_LIMIT);
			}
			guild.Members.Add(userId);
			account.Hero.GuildId = guild.Id;
			DropRequests(userId);
			AddGuildEvent(guild, EVENT_ACCEPTED, new Dictionary<string, object>
			{
				{ "member_name", account.Hero.Name },
				{ "creator_name", request.Account.Hero.Name }
			});
			return GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/kick_user/: user_id. The leader sends a member (not the creator) away.
		/// </summary>
		private Dictionary<string, object> KickGuildUser(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			int userId = IntField(request, "user_id");
			if (userId == guild.CreatorId || !guild.Members.Remove(userId))
			{
				return Error(GuildError.GUILD_USER_NOT_IN_GUILD);
			}
			m_State.FindById(userId).Hero.GuildId = 0;
			if (guild.AlternateId == userId)
			{
				guild.AlternateId = 0;
			}
			AddGuildEvent(guild, EVENT_KICKED, new Dictionary<string, object> { { "member_name", HeroName(userId) } });
			return GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/set_alternate/: id. The creator makes a member the vice-leader.
		/// </summary>
		private Dictionary<string, object> SetGuildAlternate(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			int userId = IntField(request, "id");
			if (guild.CreatorId != request.Account.Id)
			{
				return Error(GuildError.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			}
			if (userId == guild.CreatorId || !guild.Members.Contains(userId))
			{
				return Error(GuildError.GUILD_USER_NOT_IN_GUILD);
			}
			guild.AlternateId = userId;
			AddGuildEvent(guild, EVENT_VICE_SET, new Dictionary<string, object>
			{
				{ "creator_name", request.Account.Hero.Name },
				{ "alternate_name", HeroName(userId) }
			});
			return GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/delete_alternate/: the creator takes the vice-leader's place away.
		/// </summary>
		private Dictionary<string, object> DeleteGuildAlternate(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			if (guild.CreatorId != request.Account.Id)
			{
				return Error(GuildError.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			}
			if (guild.AlternateId != 0)
			{
				AddGuildEvent(guild, EVENT_VICE_REMOVED, new Dictionary<string, object>
				{
					{ "creator_name", request.Account.Hero.Name },
					{ "alternate_name", HeroName(guild.AlternateId) }
				});
				guild.AlternateId = 0;
			}
			return GuildAnswer(GuildTable(guild));
		}

		private Dictionary<string, object> EnableGuildSummon(Request request)
		{
			return SetGuildSummon(request, true);
		}

		private Dictionary<string, object> DisableGuildSummon(Request request)
		{
			return SetGuildSummon(request, false);
		}

		/// <summary>
		/// guild/enable_summon/ and guild/disable_summon/: whether the guild takes join requests.
		/// </summary>
		private Dictionary<string, object> SetGuildSummon(Request request, bool summon)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			if (summon && !guild.IsSummon)
			{
				AddGuildEvent(guild, EVENT_OPENED, new Dictionary<string, object>
				{
					{ "creator_name", HeroName(guild.CreatorId) },
					{ "alternate_name", request.Account.Hero.Name }
				});
			}
			guild.IsSummon = summon;
			return GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/left_guild/: the hero leaves the guild. A leaving creator hands the guild to the vice-leader or the
		/// eldest member; the last one out closes it. Answers the user table (guild_id 0).
		/// </summary>
		private Dictionary<string, object> LeaveGuild(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			int id = request.Account.Id;
			guild.Members.Remove(id);
			request.Account.Hero.GuildId = 0;
			if (guild.AlternateId == id)
			{
				guild.AlternateId = 0;
			}
			if (guild.Members.Count == 0)
			{
				m_State.RemoveGuild(guild);
			}
			else if (guild.CreatorId == id)
			{
				guild.CreatorId = guild.AlternateId != 0 ? guild.AlternateId : guild.Members[0];
				guild.AlternateId = 0;
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// guild/members/: id (the hero's own guild when 0). guild_members: [{"user": {id, name, level, gender,
		/// is_online, position}}].
		/// </summary>
		private Dictionary<string, object> GuildMembers(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int id = IntField(request, "id");
			Guild guild = m_State.FindGuild(id == 0 ? request.Account.Hero.GuildId : id);
			if (guild == null)
			{
				return Error(GuildError.GUILD_NOT_EXISTS);
			}
			List<object> members = new List<object>();
			foreach (int memberId in guild.Members)
			{
				Account account = m_State.FindById(memberId);
				int position = memberId == guild.CreatorId ? POSITION_LEADER : memberId == guild.AlternateId ? POSITION_VICE : 0;
				members.Add(new Dictionary<string, object>
				{
					{ "user", new Dictionary<string, object>
						{
							{ "id", account.Id },
							{ "name", account.Hero.Name },
							{ "level", account.Hero.Level },
							{ "gender", account.Hero.Gender },
							{ "is_online", m_State.IsOnline(account) },
							{ "position", position }
						}
					}
				});
			}
			return Vars(new Dictionary<string, object> { { "guild_members", members } });
		}

		#endregion

		#region HQ, walls and upgrades

		/// <summary>
		/// guild/update/: name, desc, flag. The leader edits the guild.
		/// </summary>
		private Dictionary<string, object> UpdateGuild(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			string name = (request.Get("name") ?? string.Empty).Trim();
			string desc = request.Get("desc") ?? string.Empty;
			string flag = request.Get("flag") ?? string.Empty;
			error = CheckGuildFields(name, desc, flag, guild);
			if (error != null)
			{
				return error;
			}
			guild.Name = name;
			guild.Description = desc;
			guild.Flag = flag.ToLowerInvariant();
			AddGuildEvent(guild, EVENT_EDITED, new Dictionary<string, object> { { "creator_name", request.Account.Hero.Name } });
			return GuildAnswer(GuildTable(guild));
		}

		/// <summary>
		/// guild/upgrade/: building (guild_barrack, guild_hq or guild_wall). The leader raises the building one
		/// level for the price in its table's row, paid from the treasury.
		/// </summary>
		private Dictionary<string, object> UpgradeGuildBuilding(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = LedGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			string building = request.Get("building") ?? string.Empty;
			if (!m_GuildTables.ContainsKey(building))
			{
				return Error(GuildError.GUILD_NOT_EXISTS);
			}
			int level = building == "guild_barrack" ? guild.BarrackLevel : building == "guild_hq" ? guild.HqLevel : guild.WallLevel;
			int columns = m_GuildTables[building].Split('\n')[0].Split(';').Length;
			if (level >= GuildMaxLevel(building))
			{
				return Error(GuildError.GUILD_UPDATE_PERMISSION_NOT_ALLOW);
			}
			int money1 = int.Parse(GuildTableCell(building, level, columns - 2), CultureInfo.InvariantCulture);
			int money2 = int.Parse(GuildTableCell(building, level, columns - 1), CultureInfo.InvariantCulture);
			if (guild.Money1 < money1)
			{
				return Error(GuildError.GUILD_NOT_ENOUGH_MONEY1);
			}
			if (guild.Money2 < money2)
			{
				return Error(GuildError.GUILD_NOT_ENOUGH_MONEY2);
			}
			guild.Money1 -= money1;
			guild.Money2 -= money2;
			level++;
			if (building == "guild_barrack")
			{
				guild.BarrackLevel = level;
			}
			else if (building == "guild_hq")
			{
				guild.HqLevel = level;
			}
			else
			{
				guild.WallLevel = level;
			}
			AddGuildEvent(guild, EVENT_BUILDING, new Dictionary<string, object>
			{
				{ "creator_name", request.Account.Hero.Name },
				{ "building_name", building },
				{ "building_level", level }
			});
			return GuildAnswer(GuildTable(guild));
		}

		#endregion

		#region Treasury, chat and info board

		/// <summary>
		/// guild/put_money/: money1, money2. The hero pays gold and shrooms into the treasury. Answers the guild and
		/// the user table.
		/// </summary>
		private Dictionary<string, object> GuildPutMoney(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int money1 = IntField(request, "money1");
			int money2 = IntField(request, "money2");
			if (money1 < 0 || money2 < 0 || money1 + money2 == 0)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			if (hero.Money1 < money1)
			{
				return Error(GuildError.GLOBAL_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money2 < money2)
			{
				return Error(GuildError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money1 -= money1;
			hero.Money2 -= money2;
			guild.Money1 += money1;
			guild.Money2 += money2;
			guild.Payments.Add(new Payment { UserId = request.Account.Id, Money1 = money1, Money2 = money2, Time = DateTime.UtcNow });
			AddGuildEvent(guild, EVENT_PAYMENT, new Dictionary<string, object>
			{
				{ "member_name", hero.Name },
				{ "money1", money1 },
				{ "money2", money2 }
			});
			return GuildAndUserAnswer(GuildTable(guild), request.Account);
		}

		/// <summary>
		/// guild/treasury_index/: the hero's last payment and the hero's payments of this month, treasury_index:
		/// {"last_payment"|"month_payment": {"guildpaymentlog": {money1, money2}}}.
		/// </summary>
		private Dictionary<string, object> GuildTreasuryIndex(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			DateTime now = DateTime.UtcNow;
			Payment last = guild.Payments.FindLast(p => p.UserId == request.Account.Id);
			int month1 = 0;
			int month2 = 0;
			foreach (Payment payment in guild.Payments)
			{
				if (payment.UserId == request.Account.Id && payment.Time.Year == now.Year && payment.Time.Month == now.Month)
				{
					month1 += payment.Money1;
					month2 += payment.Money2;
				}
			}
			Dictionary<string, object> index = new Dictionary<string, object>
			{
				{ "last_payment", PaymentLog(last == null ? 0 : last.Money1, last == null ? 0 : last.Money2) },
				{ "month_payment", PaymentLog(month1, month2) }
			};
			return Vars(new Dictionary<string, object> { { "treasury_index", index } });
		}

		private static Dictionary<string, object> PaymentLog(int money1, int money2)
		{
			return new Dictionary<string, object>
			{
				{ "guildpaymentlog", new Dictionary<string, object> { { "money1", money1 }, { "money2", money2 } } }
			};
		}

		/// <summary>
		/// guild/get_payment_contribution/: interval (day, week or month). What each member paid in that time,
		/// guild_payment_contribution: [{"guildpaymentlog": {user_id, user_name, money1, money2}}], most first.
		/// </summary>
		private Dictionary<string, object> GuildContribution(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			string interval = request.Get("interval");
			DateTime since = DateTime.UtcNow.AddDays(interval == "month" ? -30 : interval == "week" ? -7 : -1);
			List<int[]> sums = new List<int[]>();
			foreach (int memberId in guild.Members)
			{
				int[] sum = new int[] { memberId, 0, 0 };
				foreach (Payment payment in guild.Payments)
				{
					if (payment.UserId == memberId && payment.Time >= since)
					{
						sum[1] += payment.Money1;
						sum[2] += payment.Money2;
					}
				}
				sums.Add(sum);
			}
			sums.Sort((a, b) => (b[1] + b[2]).CompareTo(a[1] + a[2]));
			List<object> list = new List<object>();
			foreach (int[] sum in sums)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "guildpaymentlog", new Dictionary<string, object>
						{
							{ "user_id", sum[0] },
							{ "user_name", HeroName(sum[0]) },
							{ "money1", sum[1] },
							{ "money2", sum[2] }
						}
					}
				});
			}
			return Vars(new Dictionary<string, object> { { "guild_payment_contribution", list } });
		}

		/// <summary>
		/// guild/info_board/: the guild's events, newest first, guild_info_board: [{"event": {action_id,
		/// created_at, ...}}].
		/// </summary>
		private Dictionary<string, object> GuildInfoBoard(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			List<object> events = new List<object>();
			for (int i = guild.Events.Count - 1; i >= 0; i--)
			{
				events.Add(new Dictionary<string, object> { { "event", guild.Events[i] } });
			}
			return Vars(new Dictionary<string, object> { { "guild_info_board", events } });
		}

		/// <summary>
		/// guild_chat/get_messages/: page 1 holds the newest messages. guild_message_list: {"list", "total_pages"}.
		/// </summary>
		private Dictionary<string, object> GuildMessages(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			List<Dictionary<string, object>> messages = VisibleMessages(guild, request.Account.Id, 0);
			int page = Math.Max(1, IntField(request, "page"));
			int end = messages.Count - (page - 1) * MESSAGES_PER_PAGE;
			List<object> list = new List<object>();
			for (int i = Math.Max(0, end - MESSAGES_PER_PAGE); i < end; i++)
			{
				list.Add(messages[i]);
			}
			Dictionary<string, object> answer = new Dictionary<string, object>
			{
				{ "list", list },
				{ "total_pages", Pages(messages.Count, MESSAGES_PER_PAGE) }
			};
			return Vars(new Dictionary<string, object> { { "guild_message_list", answer } });
		}

		/// <summary>
		/// guild_chat/get_new_messages/: the messages after from_id, new_guild_messages.
		/// </summary>
		private Dictionary<string, object> GetNewGuildMessages(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			List<object> list = new List<object>(VisibleMessages(guild, request.Account.Id, IntField(request, "from_id")));
			return Vars(new Dictionary<string, object> { { "new_guild_messages", list } });
		}

		/// <summary>
		/// The guild's messages after an id that the member may read: those to the whole guild (to_id 0) and
		/// those from or to the member.
		/// </summary>
		private static List<Dictionary<string, object>> VisibleMessages(Guild guild, int accountId, int fromId)
		{
			return guild.Messages.FindAll(m => (int)m["id"] > fromId && ((int)m["to_id"] == 0 || (int)m["to_id"] == accountId || (int)m["from_id"] == accountId));
		}

		/// <summary>
		/// guild_chat/post_message/: message, to (a member's id for a private message). Answers the new message as
		/// chat_messages: {"list": [message]}.
		/// </summary>
		private Dictionary<string, object> GuildChatPost(Request request)
		{
			Guild guild;
			Dictionary<string, object> error = OwnGuild(request, out guild);
			if (error != null)
			{
				return error;
			}
			string text = (request.Get("message") ?? string.Empty).Trim();
			int to = IntField(request, "to");
			if (text.Length == 0 || (to != 0 && !guild.Members.Contains(to)))
			{
				return Error(GuildError.GUILD_USER_NOT_IN_GUILD);
			}
			Dictionary<string, object> message = new Dictionary<string, object>
			{
				{ "id", m_State.NextMessageId() },
				{ "message", text },
				{ "from_id", request.Account.Id },
				{ "from_name", request.Account.Hero.Name },
				{ "to_id", to },
				{ "to_name", to == 0 ? string.Empty : HeroName(to) },
				{ "created_at", Now() }
			};
			guild.Messages.Add(message);
			return Vars(new Dictionary<string, object> { { "chat_messages", new Dictionary<string, object> { { "list", new List<object> { message } } } } });
		}

		#endregion

		#region Settings

		/// <summary>
		/// player/change_is_friendly/: opt 1 or 0, whether other players may ask the hero for friendship. Answers
		/// the user table (the packet's model is user).
		/// </summary>
		private Dictionary<string, object> ChangeFriendly(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.Hero.IsFriendly = request.Get("opt") == "1";
			return Vars(new Dictionary<string, object> { { "user", UserTable(request.Account) } });
		}

		#endregion
	}
}
