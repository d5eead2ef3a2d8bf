// Stand-in for the game's server: the commands of the hero and village jobs (the buildings of the mansion and their
// upgrade tables, the treasuries, the hero's look, skills and items, other players' profiles).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	internal partial class Handlers
	{
		// EKind.BUILDING_EXPIRE: a treasury's time ran out and it was taken back.
		private const int KIND_BUILDING_EXPIRE = 23;
		// The client's ServerErrorCode values these commands answer.
		private const int VILLAGE_NOT_ENOUGH_MONEY1 = 10000;
		private const int VILLAGE_NOT_ENOUGH_MONEY2 = 10001;
		private const int VILLAGE_MAX_LEVEL_REACHED = 12000;
		private const int VILLAGE_DONT_HAVE_ITEM = 12002;

		// The upgrade table of each building as the client's table classes read it (ServerTbl and the tables in
		// TutorialData.cs): a header line of column names, then one line a level from 0. A level's money1/money2 is
		// the price of the next level; the top level has "-".
		private static readonly Dictionary<string, string[]> m_BuildingTables = new Dictionary<string, string[]>
		{
			{ "tower", new string[] { "level;item_slots;potion_slots;money1;money2", "0;4;1;40;0", "1;6;2;80;0", "2;8;3;300;0", "3;10;4;600;5", "4;12;5;-;-" } },
			{ "wall", new string[] { "level;defence;defence_percent;money1;money2", "0;0;0;50;0", "1;5;0;120;0", "2;10;5;300;0", "3;20;10;-;-" } },
			{ "road", new string[] { "level;additional_gold_percent;chance_to_disable_opponent_wall;money1;money2", "0;0;0;50;0", "1;5;5;120;0", "2;10;10;300;0", "3;15;20;-;-" } },
			{ "landscape", new string[] { "level;chance_to_disable_road;chance_to_avoid_battle;money1;money2", "0;0;0;50;0", "1;5;5;120;0", "2;10;10;300;0", "3;15;20;-;-" } },
			{ "golden_mine", new string[] { "level;money_per_hour;money1;money2", "0;0;150;0", "1;10;400;0", "2;25;0;10", "3;50;-;-" } },
			{ "stable", new string[] { "level;quest_acceleration_percent;money1;money2", "0;0;50;0", "1;5;120;0", "2;10;300;0", "3;20;-;-" } },
			// The treasuries are bought for a duration (hours) and keep some money from robbers.
			{ "gold_treasury", new string[] { "level;duration;saves_money1_percent;saves_money1;money1;money2", "0;0;0;0;60;0", "1;24;0;40;0;3", "2;72;30;40;-;-" } },
			{ "shrooms_treasury", new string[] { "level;duration;saves_money2_percent;saves_money2;saves_money4;saves_money4_percent;money1;money2", "0;0;0;0;0;0;0;2", "1;24;0;5;0;0;0;5", "2;72;20;5;0;0;-;-" } }
		};

		private void RegisterHeroVillage()
		{
			m_Table.Add("mansion/buy", BuyBuilding);
			m_Table.Add("player/update_skill", UpdateSkill);
			m_Table.Add("shop/use", UseItems);
			m_Table.Add("player/change_skin", ChangeSkin);
			m_Table.Add("v1/player/info", PlayerInfo);
		}

		#region Buildings

		/// <summary>
		/// The "mansion" block of player/mansion/ and mansion/index/ (ApplyTableAction -> BuildingConfig): each
		/// building's table as text, the two treasuries inside "treasury".
		/// </summary>
		private static Dictionary<string, object> BuildingTables()
		{
			Dictionary<string, object> tables = new Dictionary<string, object>();
			Dictionary<string, object> treasury = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string[]> table in m_BuildingTables)
			{
				string text = string.Join("\n", table.Value);
				if (table.Key.EndsWith("_treasury", StringComparison.Ordinal))
				{
					treasury.Add(table.Key, text);
				}
				else
				{
					tables.Add(table.Key, text);
				}
			}
			tables.Add("treasury", treasury);
			return tables;
		}

		/// <summary>
		/// A level's row of a building's table, column name -> value; null past the table.
		/// </summary>
		private static Dictionary<string, string> BuildingRow(string building, int level)
		{
			string[] lines = m_BuildingTables[building];
			if (level < 0 || level + 1 >= lines.Length)
			{
				return null;
			}
			string[] names = lines[0].Split(';');
			string[] cells = lines[level + 1].Split(';');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < names.Length; i++)
			{
				row.Add(names[i], cells[i]);
			}
			return row;
		}

		private static int PriceCell(string cell)
		{
			int value;
			return int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>
		/// mansion/buy/: buys the next level of the building named by the form's "building", at the price in its
		/// current level's row, and answers userbuilding {key, level, active_till} (CharacterUpdateAction ->
		/// CharacterInfo.SetBuildingByKey), with the player who paid (WithPlayer). A treasury's new level lasts its
		/// row's duration.
		/// </summary>
		private Dictionary<string, object> BuyBuilding(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			string building = request.Get("building") ?? string.Empty;
			if (!m_BuildingTables.ContainsKey(building))
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			int level;
			hero.Buildings.TryGetValue(building, out level);
			Dictionary<string, string> row = BuildingRow(building, level);
			Dictionary<string, string> next = BuildingRow(building, level + 1);
			if (row == null || next == null)
			{
				return Error(VILLAGE_MAX_LEVEL_REACHED);
			}
			int gold = PriceCell(row["money1"]);
			int shrooms = PriceCell(row["money2"]);
			if (hero.Money1 < gold)
			{
				return Error(VILLAGE_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money2 < shrooms)
			{
				return Error(VILLAGE_NOT_ENOUGH_MONEY2);
			}
			hero.Money1 -= gold;
			hero.Money2 -= shrooms;
			hero.Buildings[building] = level + 1;
			if (next.ContainsKey("duration"))
			{
				hero.ActiveTill[building] = Now() + PriceCell(next["duration"]) * m_State.HourSeconds;
			}
			return WithPlayer(request.Account, Vars(new Dictionary<string, object> { { "userbuilding", BuildingTable(hero, building) } }));
		}

		/// <summary>
		/// A treasury whose time ran out is taken back (level 0), and the account is told so: a BUILDING_EXPIRE
		/// event naming it (World.OnTreasureReply offers to buy it again).
		/// </summary>
		private static void SettleTreasuries(Account account)
		{
			if (account == null)
			{
				return;
			}
			Character hero = account.Hero;
			foreach (string building in new List<string>(hero.ActiveTill.Keys))
			{
				if (Now() >= hero.ActiveTill[building])
				{
					hero.ActiveTill.Remove(building);
					hero.Buildings[building] = 0;
					account.Events.Add(new Dictionary<string, object> { { "kind", KIND_BUILDING_EXPIRE }, { "userbuilding", building } });
				}
			}
		}

		/// <summary>
		/// At login, what befell the account while it was away goes in the init block as init_events:
		/// [{"event": {...}}] (LoginResultAction -> EventsDispatchAction: one summary window).
		/// </summary>
		private static void AddInitEvents(Account account, Dictionary<string, object> init)
		{
			SettleTreasuries(account);
			if (account.Events.Count == 0)
			{
				return;
			}
			init["current_user"] = new Dictionary<string, object> { { "user", UserTable(account) } };
			List<object> events = new List<object>();
			foreach (Dictionary<string, object> item in account.Events)
			{
				events.Add(new Dictionary<string, object> { { "event", item } });
			}
			account.Events.Clear();
			init.Add("init_events", events);
		}

		/// <summary>
		/// A building as userbuilding and the entries of userbuildings carry it: key, level and, for a treasury,
		/// active_till.
		/// </summary>
		internal static Dictionary<string, object> BuildingTable(Character hero, string building)
		{
			int level;
			hero.Buildings.TryGetValue(building, out level);
			Dictionary<string, object> table = new Dictionary<string, object> { { "key", building }, { "level", level } };
			int till;
			if (hero.ActiveTill.TryGetValue(building, out till))
			{
				table.Add("active_till", till);
			}
			return table;
		}

		#endregion

		#region Hero

		/// <summary>
		/// The new hero's start items (GameState.StartItems), each a copy of the shop's item with an id of its own,
		/// in the bag.
		/// </summary>
		private void GiveStartItems(Character hero)
		{
			foreach (string key in m_State.StartItems)
			{
				foreach (KeyValuePair<string, Dictionary<string, object>> stock in ShopStock())
				{
					if ((string)stock.Value["key"] == key.Trim())
					{
						Dictionary<string, object> item = new Dictionary<string, object>(stock.Value);
						item["id"] = m_State.NewHeroItemId();
						item["in_use"] = false;
						hero.Items.Add(item);
					}
				}
			}
		}

		// How fast each skill's price grows (the client's HeroSkills.GetGrowthExponent).
		private static readonly Dictionary<string, float> m_SkillGrowth = new Dictionary<string, float>
		{
			{ "attack", 2.6f }, { "defence", 2.35f }, { "agility", 2.3f }, { "health", 2.45f }, { "luck", 2.5f }
		};

		/// <summary>
		/// The gold a skill's level costs, as the client reckons it (HeroSkills.GetUpgradeCost): 1 below level 7, then
		/// (level - 5) to the skill's growth, rounded down.
		/// </summary>
		private static int SkillCost(string skill, int level)
		{
			if (level < 7)
			{
				return 1;
			}
			return (int)Math.Floor((float)Math.Pow(level - 5, m_SkillGrowth[skill]));
		}

		private static int GetSkill(Character hero, string skill)
		{
			switch (skill)
			{
				case "attack": return hero.Attack;
				case "defence": return hero.Defence;
				case "agility": return hero.Agility;
				case "health": return hero.Health;
				default: return hero.Luck;
			}
		}

		private static void SetSkill(Character hero, string skill, int value)
		{
			switch (skill)
			{
				case "attack": hero.Attack = value; break;
				case "defence": hero.Defence = value; break;
				case "agility": hero.Agility = value; break;
				case "health": hero.Health = value; break;
				default: hero.Luck = value; break;
			}
		}

		/// <summary>
		/// player/update_skill/: skills = [{"attack": n}, ...], the levels bought for gold; each level is paid at its
		/// price. Answered with the user table (the packet's model current_user); not enough gold for all is
		/// GLOBAL_NOT_ENOUGH_MONEY1, and nothing is bought.
		/// </summary>
		private Dictionary<string, object> UpdateSkill(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			Dictionary<string, int> bought = new Dictionary<string, int>();
			try
			{
				using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(request.Get("skills") ?? "[]"))
				{
					foreach (System.Text.Json.JsonElement entry in doc.RootElement.EnumerateArray())
					{
						foreach (System.Text.Json.JsonProperty skill in entry.EnumerateObject())
						{
							if (!m_SkillGrowth.ContainsKey(skill.Name) || skill.Value.GetInt32() < 0)
							{
								return Error(ServerError.GLOBAL_SERVER_ERROR);
							}
							bought[skill.Name] = (bought.ContainsKey(skill.Name) ? bought[skill.Name] : 0) + skill.Value.GetInt32();
						}
					}
				}
			}
			catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException || e is FormatException)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			int price = 0;
			foreach (KeyValuePair<string, int> skill in bought)
			{
				int level = GetSkill(hero, skill.Key);
				for (int i = 1; i <= skill.Value; i++)
				{
					price += SkillCost(skill.Key, level + i);
				}
			}
			if (hero.Money1 < price)
			{
				return Error(VILLAGE_NOT_ENOUGH_MONEY1);
			}
			hero.Money1 -= price;
			foreach (KeyValuePair<string, int> skill in bought)
			{
				SetSkill(hero, skill.Key, GetSkill(hero, skill.Key) + skill.Value);
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// player/change_skin/: the hero's new name and look (name, race, gender, head, body), for the price
		/// change_skin_price of player/prices/ in shrooms. The name follows the rules of a new hero's. Answered with
		/// the user table (model current_user;user).
		/// </summary>
		private Dictionary<string, object> ChangeSkin(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			Character hero = account.Hero;
			string name = (request.Get("name") ?? string.Empty).Trim();
			int race = IntField(request, "race");
			Dictionary<string, object> refusal = SkinError(account, name, race);
			if (refusal != null)
			{
				return refusal;
			}
			Dictionary<string, object> prices = (Dictionary<string, object>)((Dictionary<string, object>)Prices(request)["vars"])["prices"];
			Dictionary<string, object> price = (Dictionary<string, object>)((Dictionary<string, object>)prices["change_skin_price"])["price"];
			int shrooms = price.ContainsKey("money2") ? (int)price["money2"] : 0;
			if (hero.Money2 < shrooms)
			{
				return Error(VILLAGE_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= shrooms;
			hero.Name = name;
			hero.Race = race;
			hero.Gender = request.Get("gender") == "f" ? "f" : "m";
			hero.Head = IntField(request, "head");
			hero.Body = IntField(request, "body");
			return CurrentUser(account);
		}

		/// <summary>
		/// v1/player/info/: the profile of the hero named by id (the session's own without one) as the client's
		/// profile readers take it: player: {user, user_items}. Another player's logins (auth key, mail) stay out;
		/// is_online tells whether he has a session.
		/// </summary>
		private Dictionary<string, object> PlayerInfo(Request request)
		{
			Account account;
			Dictionary<string, object> error = OwnerOrSession(request, out account);
			if (error != null)
			{
				return error;
			}
			if (!account.Hero.Created)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			Dictionary<string, object> user = UserTable(account);
			if (account != request.Account)
			{
				foreach (string login in new string[] { "auth_key", "mail", "encrypted_password", "facebook_token", "is_mail_confirmed" })
				{
					user.Remove(login);
				}
			}
			user["is_online"] = m_State.Online.Contains(account);
			List<object> items = new List<object>();
			foreach (Dictionary<string, object> item in account.Hero.Items)
			{
				items.Add(new Dictionary<string, object> { { "user_item", item } });
			}
			Dictionary<string, object> player = new Dictionary<string, object> { { "user", user }, { "user_items", items } };
			return Vars(new Dictionary<string, object> { { "player", player } });
		}

		/// <summary>
		/// The place an item takes on the hero, by its key's prefix as the client reads it (Item.GetPlaceHolder): one
		/// piece of gear a place, potions and boosts many.
		/// </summary>
		private static string ItemPlace(string key)
		{
			string[] prefixes = { "a_", "h_", "s_", "w_", "b_", "p_", "r_" };
			string[] places = { "armor", "helmet", "shield", "weapon", "boost", "potions", "ring" };
			for (int i = 0; i < prefixes.Length; i++)
			{
				if (key.Contains(prefixes[i]))
				{
					return places[i];
				}
			}
			return "other";
		}

		/// <summary>
		/// shop/use/: puts the hero's items named by ids (comma-separated) to use (PutToUse). Answered like
		/// v1/player/items/: the user table and the items.
		/// </summary>
		private Dictionary<string, object> UseItems(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			List<Dictionary<string, object>> used = ItemsOf(hero, request);
			if (used == null)
			{
				return Error(VILLAGE_DONT_HAVE_ITEM);
			}
			foreach (Dictionary<string, object> item in used)
			{
				PutToUse(hero, item);
			}
			return CurrentItems(request);
		}

		/// <summary>
		/// What using an item does, as its fields name it: a piece of gear takes its place on the hero (what was
		/// there goes back to the bag); a potion restores life (reduce_health, reduce_percent_health of the most) up
		/// to the most and is used up, or, with active_hours, stays on the hero as a boost does; a gift box (the
		/// client's b_016, b_017) gives the money it holds and is used up; a boost is worn for its active_hours
		/// (SettleBoosts takes it off then).
		/// </summary>
		private void PutToUse(Character hero, Dictionary<string, object> item)
		{
			string key = (string)item["key"];
			string place = ItemPlace(key);
			if (place == "potions")
			{
				int life = (item.ContainsKey("reduce_health") ? (int)item["reduce_health"] : 0)
					+ hero.MaxLife * (item.ContainsKey("reduce_percent_health") ? (int)item["reduce_percent_health"] : 0) / 100;
				hero.Life = Math.Min(hero.MaxLife, hero.Life + life);
				if (!item.ContainsKey("active_hours"))
				{
					hero.Items.Remove(item);
					return;
				}
			}
			if (key == "b_016" || key == "b_017")
			{
				foreach (string money in new string[] { "money1", "money2", "money4" })
				{
					Pay(hero, money, item.ContainsKey(money) ? (int)item[money] : 0);
				}
				hero.Items.Remove(item);
				return;
			}
			if (place == "boost" || place == "potions")
			{
				item["active_till"] = Now() + (item.ContainsKey("active_hours") ? (int)item["active_hours"] : 0) * m_State.HourSeconds;
			}
			TakeOffPlace(hero, key);
			item["in_use"] = true;
		}

		/// <summary>
		/// A boost or potion whose hours are over is taken off the hero and gone.
		/// </summary>
		private static void SettleBoosts(Account account)
		{
			if (account != null)
			{
				account.Hero.Items.RemoveAll(i => i.ContainsKey("active_till") && (int)i["active_till"] <= Now());
			}
		}

		#endregion
	}
}
