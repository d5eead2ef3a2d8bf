// Stand-in for the game's server: the commands of the economy jobs (shroom cave, alchemy, merchant, market, shrooms
// dealer, storage, forge).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	internal partial class Handlers
	{
		// EKind of the client's events.
		private const int KIND_SHROOMS_CAVE_SUCCESS = 5;
		private const int KIND_SHROOMS_CAVE_FAIL = 6;

		// The cave's runs 1..3: the gold each costs (shrooms_cave_instances), the chance it adds to the base chance
		// of finding shrooms, how long it lasts and the shrooms it finds. The runs are kept short on the stand-in,
		// so that a run can be watched to its end.
		private const int CAVE_MIN_LEVEL = 5;
		private const int CAVE_BASE_CHANCE = 60;
		private const int CAVE_ENERGY = 10;
		private static readonly int[] m_CaveGold = { 0, 10, 30, 60 };
		private static readonly int[] m_CaveChanceAdd = { 0, 0, 20, 40 };
		private static readonly int[] m_CaveSeconds = { 0, 6, 10, 15 };
		private static readonly int[] m_CaveShrooms = { 0, 2, 4, 8 };

		private void RegisterEconomy()
		{
			m_Table.Add("shrooms_cave/start", CaveStart);
			m_Table.Add("shrooms_cave/cancel", CaveCancel);
			m_Table.Add("dealer/prices", DealerPrices);
			m_Table.Add("dealer/in_app_revenue_systems", RevenueSystems);
			m_Table.Add("dealer/buy_gold", BuyGold);
			m_Table.Add("dealer/buy_jettons", BuyTokens);
			m_Table.Add("dealer/mgates_url", PaymentUrl);
			m_Table.Add("dealer/mgates_balance", PaymentBalance);
			m_Table.Add("dealer/buy_shrooms_market_v3", BuyShroomsMarket);
			m_Table.Add("player/set_referal", SetReferral);
			m_Table.Add("v1/shop/buy", ShopBuy);
			m_Table.Add("shop/buy_and_use", ShopBuyAndUse);
			m_Table.Add("v1/shop/take_off", ShopTakeOff);
			m_Table.Add("v1/shop/sale", ShopSale);
			m_Table.Add("shop/regenerate", ShopRegenerate);
			m_Table.Add("shrooms_cave/alchemy", AlchemyStart);
			m_Table.Add("shrooms_cave/alchemy_play", AlchemyPlay);
			m_Table.Add("kettle/recipes", KettleRecipes);
			m_Table.Add("kettle/buy_book", KettleBuyBook);
			m_Table.Add("kettle/cook", KettleCook);
			m_Table.Add("forge/index", ForgeIndex);
			m_Table.Add("forge/start_extend", ForgeStartExtend);
			m_Table.Add("forge/skip_extend", ForgeSkipExtend);
			m_Table.Add("forge/cancel_extend", ForgeCancelExtend);
			m_Table.Add("player/get_item", GetItem);
			m_Table.Add("market/index", MarketIndex);
			m_Table.Add("market/buy", MarketBuy);
			m_Table.Add("market/put_for_sale", MarketPutForSale);
			m_Table.Add("market/take_off", MarketTakeOff);
		}

		/// <summary>
		/// The economy's part of the user table: the cave timer (seconds left and the run's length; 0 and 0 stop the
		/// client's timer, as CharacterInfo.ApplyTable reads them).
		/// </summary>
		private static void AddEconomyKeys(Account account, Dictionary<string, object> user)
		{
			Character hero = account.Hero;
			user.Add("invite_code", InviteCode(account));
			user.Add("magic_book", hero.MagicBook);
			if (account.RefererId != 0)
			{
				user.Add("referer_id", account.RefererId);
			}
			user.Add("shrooms_cave_timer", hero.CaveRun == 0 ? 0 : Math.Max(0, hero.CaveEnd - Now()));
			user.Add("shrooms_cave_timer_length", hero.CaveRun == 0 ? 0 : hero.CaveLength);
		}

		/// <summary>
		/// The economy's prices (PriceBase.Create by key).
		/// </summary>
		private static void AddEconomyPrices(Dictionary<string, object> prices)
		{
			Dictionary<string, object> runs = new Dictionary<string, object>();
			for (int run = 1; run < m_CaveGold.Length; run++)
			{
				runs.Add(run.ToString(CultureInfo.InvariantCulture), new Dictionary<string, object>
				{
					{ "price", Price("money1", m_CaveGold[run]) },
					{ "chance_add", m_CaveChanceAdd[run] }
				});
			}
			prices.Add("shrooms_cave_instances", runs);
			Dictionary<string, object> books = new Dictionary<string, object>();
			for (int book = 1; book < m_BookShrooms.Length; book++)
			{
				books.Add(book.ToString(CultureInfo.InvariantCulture), m_BookShrooms[book]);
			}
			prices.Add("magic_books", books);
		}

		/// <summary>
		/// Before each request: what has come to its end since (a cave run) is settled and told as an event.
		/// </summary>
		private void SettleEconomy(Account account)
		{
			if (account == null)
			{
				return;
			}
			Character hero = account.Hero;
			if (hero.CaveRun != 0 && Now() >= hero.CaveEnd)
			{
				int run = hero.CaveRun;
				hero.CaveRun = 0;
				if (m_State.Random.Next(100) < CAVE_BASE_CHANCE + m_CaveChanceAdd[run])
				{
					hero.Money2 += m_CaveShrooms[run];
					hero.Items.Add(NewItem(hero, ESSENCE_KEY));
					account.Events.Add(new Dictionary<string, object> { { "kind", KIND_SHROOMS_CAVE_SUCCESS }, { "money2", m_CaveShrooms[run] } });
				}
				else
				{
					account.Events.Add(new Dictionary<string, object> { { "kind", KIND_SHROOMS_CAVE_FAIL } });
				}
			}
			if (hero.ExtendingItem != null && Now() >= hero.ExtendEnd)
			{
				FinishExtend(account);
			}
		}

		#region Shroom cave

		/// <summary>
		/// shrooms_cave/start/: starts run id (1..3) for its gold and energy; answered with the user table, which
		/// carries the run's timer.
		/// </summary>
		private Dictionary<string, object> CaveStart(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int run = IntField(request, "id");
			if (run < 1 || run >= m_CaveGold.Length)
			{
				return Error(EconomyError.INVALID_PARAMETRS);
			}
			if (hero.Level < CAVE_MIN_LEVEL)
			{
				return Error(EconomyError.ACTIVITY_SHROOMS_CAVE_LOW_LEVEL);
			}
			if (hero.CaveRun != 0)
			{
				return Error(EconomyError.GLOBAL_IN_ACTIVITY);
			}
			if (hero.Money1 < m_CaveGold[run])
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY1);
			}
			if (hero.Energy < CAVE_ENERGY)
			{
				return Error(EconomyError.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY);
			}
			hero.Money1 -= m_CaveGold[run];
			hero.Energy -= CAVE_ENERGY;
			hero.CaveRun = run;
			hero.CaveLength = m_CaveSeconds[run];
			hero.CaveEnd = Now() + hero.CaveLength;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// shrooms_cave/cancel/: with confirm=1, the run stops without a find (its gold is spent).
		/// </summary>
		private Dictionary<string, object> CaveCancel(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			if (request.Get("confirm") == "1")
			{
				request.Account.Hero.CaveRun = 0;
			}
			return CurrentUser(request.Account);
		}

		#endregion

		#region Alchemy

		// Essence, found in the cave and brewed into shrooms at the alchemy desk; sold for a little gold.
		private const string ESSENCE_KEY = "e_001";
		private const int ALCHEMY_MIN_LEVEL = 7;
		// The desk's size, the kinds of elements ('a'...) and how many fall into each column in a game.
		private const int DESK_SIZE = 6;
		private const int DESK_KINDS = 6;
		private const int DESK_COLUMN = 60;
		// One shroom for every this many points of a game.
		private const int POINTS_PER_SHROOM = 300;

		/// <summary>
		/// A new item of the key for the hero, as Item.FromJson reads it (its place comes from the key).
		/// </summary>
		private static Dictionary<string, object> NewItem(Character hero, string key)
		{
			Dictionary<string, object> item = new Dictionary<string, object>
			{
				{ "id", NewItemId(hero) },
				{ "key", key },
				{ "in_use", false },
				{ "sell_cost_money1", 5 },
				{ "market_min_sell_price_money1", 1 },
				{ "market_min_sell_price_money2", 1 }
			};
			AddGoodsTexts(item);
			return item;
		}

		/// <summary>
		/// The locale ids of an ingredient's or essence's name and description (the client's market uses the same:
		/// i_001..i_008 are 30375.. and 30384.., e_001 is 30383 and 30392).
		/// </summary>
		private static void AddGoodsTexts(Dictionary<string, object> item)
		{
			string key = (string)item["key"];
			int n;
			if (key == ESSENCE_KEY)
			{
				item["title"] = 30383;
				item["description"] = 30392;
			}
			else if (key.StartsWith("i_", StringComparison.Ordinal) && int.TryParse(key.Substring(2), out n) && n >= 1 && n <= 8)
			{
				item["title"] = 30374 + n;
				item["description"] = 30383 + n;
			}
		}

		/// <summary>
		/// shrooms_cave/alchemy/: a game at the alchemy desk for one essence: the elements that will fall into each
		/// column (game_field, columns joined by ';'). The first column opens with three alike, so that every
		/// game begins with a find.
		/// </summary>
		private Dictionary<string, object> AlchemyStart(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Level < ALCHEMY_MIN_LEVEL)
			{
				return Error(EconomyError.ACTIVITY_MATCH3_LOW_LEVEL);
			}
			Dictionary<string, object> essence = hero.Items.Find(i => (string)i["key"] == ESSENCE_KEY && !i.ContainsKey("blocked"));
			if (essence == null)
			{
				return Error(EconomyError.ACTIVITY_MATCH3_HAS_NO_ESSENCE);
			}
			hero.Items.Remove(essence);
			string[] columns = new string[DESK_SIZE];
			for (int x = 0; x < DESK_SIZE; x++)
			{
				char[] column = new char[DESK_COLUMN];
				for (int y = 0; y < DESK_COLUMN; y++)
				{
					column[y] = (char)('a' + m_State.Random.Next(DESK_KINDS));
				}
				columns[x] = new string(column);
			}
			columns[0] = "aaa" + columns[0].Substring(3);
			hero.AlchemyField = columns;
			return Vars(new Dictionary<string, object> { { "alchemy", new Dictionary<string, object> { { "game_field", string.Join(";", columns) } } } });
		}

		/// <summary>
		/// shrooms_cave/alchemy_play/: the moves of the game (x1y1x2y2 joined by ';') played again on its field as
		/// the client's desk plays them (UIAlchemyDesk, AlchemyUtils): each group of three or more alike scores
		/// 300 * round((n - 2)^1.5) times the chain's level. The points are paid in shrooms. Answered as
		/// alchemy_result.
		/// </summary>
		private Dictionary<string, object> AlchemyPlay(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.AlchemyField == null)
			{
				return Error(EconomyError.ACTIVITY_MATCH3_HAS_NO_ESSENCE);
			}
			AlchemyDesk desk = new AlchemyDesk(hero.AlchemyField);
			hero.AlchemyField = null;
			desk.Fill();
			foreach (string move in (request.Get("moves") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				if (move.Length == 4 && move.All(char.IsDigit))
				{
					desk.Move(move[0] - '0', move[1] - '0', move[2] - '0', move[3] - '0');
				}
			}
			int won = desk.Score / POINTS_PER_SHROOM;
			hero.Money2 += won;
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "alchemy_score", desk.Score },
				{ "won_money2", new Dictionary<string, object> { { "money2", won } } }
			};
			return Vars(new Dictionary<string, object> { { "alchemy_result", result } });
		}

		/// <summary>
		/// The alchemy desk as the client's plays it: columns filled from below out of their queues (an empty queue
		/// gives 'a', as the client's sprite lookup does), groups of three or more alike in a row or column cleared
		/// and scored, the rest falling down, until nothing more is found.
		/// </summary>
		private sealed class AlchemyDesk
		{
			private readonly string[] m_Queues;
			private readonly char[,] m_Cells = new char[DESK_SIZE, DESK_SIZE];
			private int m_Level = 1;

			internal int Score;

			internal AlchemyDesk(string[] columns)
			{
				m_Queues = (string[])columns.Clone();
			}

			internal void Fill()
			{
				Fall();
				Settle();
			}

			/// <summary>
			/// A swap of neighbours that makes a group (AlchemyUtils.CanChange); any other is not played.
			/// </summary>
			internal void Move(int x1, int y1, int x2, int y2)
			{
				if (x1 >= DESK_SIZE || y1 >= DESK_SIZE || x2 >= DESK_SIZE || y2 >= DESK_SIZE || Math.Abs(x1 - x2) + Math.Abs(y1 - y2) != 1)
				{
					return;
				}
				Swap(x1, y1, x2, y2);
				if (Groups().Count == 0)
				{
					Swap(x1, y1, x2, y2);
					return;
				}
				Settle();
			}

			private void Swap(int x1, int y1, int x2, int y2)
			{
				char c = m_Cells[x1, y1];
				m_Cells[x1, y1] = m_Cells[x2, y2];
				m_Cells[x2, y2] = c;
			}

			/// <summary>
			/// Clears and scores the groups, lets the rest fall and the columns fill, until no group is left; the
			/// chain's level then goes back to 1.
			/// </summary>
			private void Settle()
			{
				List<HashSet<int>> groups = Groups();
				while (groups.Count > 0)
				{
					groups.Sort((a, b) => b.Count.CompareTo(a.Count));
					foreach (HashSet<int> group in groups)
					{
						Score += (int)Math.Round(Math.Pow(group.Count - 2, 1.5), MidpointRounding.ToEven) * 300 * m_Level;
						m_Level++;
						foreach (int cell in group)
						{
							m_Cells[cell / DESK_SIZE, cell % DESK_SIZE] = '\0';
						}
					}
					Fall();
					groups = Groups();
				}
				m_Level = 1;
			}

			/// <summary>
			/// Each column's cells fall into the gaps below them, and the top fills from the column's queue.
			/// </summary>
			private void Fall()
			{
				for (int x = 0; x < DESK_SIZE; x++)
				{
					int height = 0;
					for (int y = 0; y < DESK_SIZE; y++)
					{
						if (m_Cells[x, y] == '\0')
						{
							height++;
						}
						else if (height > 0)
						{
							m_Cells[x, y - height] = m_Cells[x, y];
							m_Cells[x, y] = '\0';
						}
					}
					for (int i = height; i > 0; i--)
					{
						char next = 'a';
						if (m_Queues[x].Length > 0)
						{
							next = m_Queues[x][0];
							m_Queues[x] = m_Queues[x].Substring(1);
						}
						m_Cells[x, DESK_SIZE - i] = next;
					}
				}
			}

			/// <summary>
			/// The runs of three or more alike along columns and rows (cells as x * DESK_SIZE + y), runs that share a
			/// cell joined into one group.
			/// </summary>
			private List<HashSet<int>> Groups()
			{
				List<HashSet<int>> runs = new List<HashSet<int>>();
				for (int line = 0; line < DESK_SIZE; line++)
				{
					AddRuns(runs, line, true);
					AddRuns(runs, line, false);
				}
				bool merged = true;
				while (merged)
				{
					merged = false;
					for (int i = 0; i < runs.Count && !merged; i++)
					{
						for (int j = i + 1; j < runs.Count; j++)
						{
							if (runs[i].Overlaps(runs[j]))
							{
								runs[i].UnionWith(runs[j]);
								runs.RemoveAt(j);
								merged = true;
								break;
							}
						}
					}
				}
				return runs;
			}

			private void AddRuns(List<HashSet<int>> runs, int line, bool column)
			{
				int start = 0;
				for (int k = 1; k <= DESK_SIZE; k++)
				{
					char first = column ? m_Cells[line, start] : m_Cells[start, line];
					char here = k < DESK_SIZE ? (column ? m_Cells[line, k] : m_Cells[k, line]) : '\0';
					if (k < DESK_SIZE && here == first && first != '\0')
					{
						continue;
					}
					if (k - start >= 3 && first != '\0')
					{
						HashSet<int> run = new HashSet<int>();
						for (int n = start; n < k; n++)
						{
							run.Add(column ? line * DESK_SIZE + n : n * DESK_SIZE + line);
						}
						runs.Add(run);
					}
					start = k;
				}
			}
		}

		#endregion

		#region Cauldron

		// The three recipe books' prices in shrooms (magic_books); book n teaches the recipes of level n.
		private static readonly int[] m_BookShrooms = { 0, 5, 10, 20 };

		// The cauldron's recipes: id, the book that teaches it (0: known from the start), the ingredients (up, down,
		// left, right) and what they make.
		private static readonly object[][] m_Recipes =
		{
			new object[] { 1, 0, "i_001 i_002", "i_005" },
			new object[] { 2, 0, "i_002 i_003", "i_006" },
			new object[] { 3, 1, "i_001 i_003 i_004", "i_007" },
			new object[] { 4, 1, "i_005 i_006", "e_001" },
			new object[] { 5, 2, "i_004 i_005 i_006", "i_008" },
			new object[] { 6, 3, "i_007 i_008 i_001 i_002", "d_001" }
		};

		private static Dictionary<string, object> Recipe(object[] recipe)
		{
			return new Dictionary<string, object>
			{
				{ "id", recipe[0] },
				{ "ingredients", recipe[2] },
				{ "result_key", recipe[3] },
				{ "is_default", (int)recipe[1] == 0 }
			};
		}

		/// <summary>
		/// The recipes the hero knows (those of the books he has), as recipes: [{"recipe": {...}}].
		/// </summary>
		private static List<object> KnownRecipes(Character hero)
		{
			List<object> recipes = new List<object>();
			foreach (object[] recipe in m_Recipes)
			{
				if ((int)recipe[1] <= hero.MagicBook)
				{
					recipes.Add(new Dictionary<string, object> { { "recipe", Recipe(recipe) } });
				}
			}
			return recipes;
		}

		/// <summary>
		/// kettle/recipes/: the known recipes, their total (recipe_total_count) and the user table.
		/// </summary>
		private Dictionary<string, object> KettleRecipes(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dictionary<string, object> answer = CurrentUser(request.Account);
			Dictionary<string, object> vars = (Dictionary<string, object>)answer["vars"];
			vars.Add("recipes", KnownRecipes(request.Account.Hero));
			vars.Add("recipe_total_count", m_Recipes.Length);
			return answer;
		}

		/// <summary>
		/// kettle/buy_book/: book level (the next one the hero lacks) for its shrooms; answered with the recipes he
		/// knows now and the user table (magic_book).
		/// </summary>
		private Dictionary<string, object> KettleBuyBook(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int level = IntField(request, "level");
			if (level <= hero.MagicBook || level >= m_BookShrooms.Length)
			{
				return Error(EconomyError.SHOP_THING_CANT_BUY);
			}
			if (hero.Money2 < m_BookShrooms[level])
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= m_BookShrooms[level];
			hero.MagicBook = level;
			return KettleRecipes(request);
		}

		/// <summary>
		/// kettle/cook/: the hero's ingredients of ids go into the cauldron and are spent; a known recipe of just
		/// those makes its result, put in the bag. Answered raw (the client reads vars.cook_result): result_item
		/// {"user_item": item} and the recipe, or result_item "none".
		/// </summary>
		private Dictionary<string, object> KettleCook(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
			foreach (string id in (request.Get("ids") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				Dictionary<string, object> item = hero.Items.Find(i => Convert.ToString(i["id"], CultureInfo.InvariantCulture) == id.Trim());
				if (item == null)
				{
					return Error(EconomyError.SHOP_THING_DONT_HAVE_ITEM);
				}
				items.Add(item);
			}
			List<string> keys = items.Select(i => (string)i["key"]).OrderBy(k => k, StringComparer.Ordinal).ToList();
			object[] found = null;
			foreach (object[] recipe in m_Recipes)
			{
				List<string> wanted = ((string)recipe[2]).Split(' ').OrderBy(k => k, StringComparer.Ordinal).ToList();
				if ((int)recipe[1] <= hero.MagicBook && wanted.SequenceEqual(keys))
				{
					found = recipe;
				}
			}
			foreach (Dictionary<string, object> item in items)
			{
				hero.Items.Remove(item);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (found == null)
			{
				result.Add("result_item", "none");
			}
			else
			{
				Dictionary<string, object> made = NewItem(hero, (string)found[3]);
				hero.Items.Add(made);
				result.Add("result_item", new Dictionary<string, object> { { "user_item", made } });
				result.Add("recipe", Recipe(found));
			}
			return Vars(new Dictionary<string, object> { { "cook_result", result } });
		}

		#endregion

		#region Forger

		private const int KIND_ITEM_EXTEND_FINISHED = 52;
		// An item's next level takes this many seconds per level (kept short on the stand-in), and skipping the wait
		// costs this many shrooms per level.
		private const int EXTEND_SECONDS = 10;
		private const int EXTEND_SKIP_SHROOMS = 2;
		// The texts of the forger's bonuses, one for each of m_SkillNames in its order ("Attack +&attack" ...).
		private const int EXTEND_EFFECT_TEXT = 50750;

		/// <summary>
		/// Whether the forger can improve the item: the hero's gear (weapon, armour, helmet, shield).
		/// </summary>
		private static bool IsExtendable(Dictionary<string, object> item)
		{
			string place = ItemPlace((string)item["key"]);
			return place == "weapon" || place == "armor" || place == "helmet" || place == "shield";
		}

		/// <summary>
		/// The item as the forger shows it: its level (level_item), how long its next level takes and what skipping
		/// the wait costs, its skill's bonus now (effects: the text's id and the value it names) and after the next
		/// level (next_level_effect, one point more, as FinishExtend gives); with the end of its work while it is at
		/// the forger.
		/// </summary>
		private static Dictionary<string, object> ForgeItem(Character hero, Dictionary<string, object> item)
		{
			Dictionary<string, object> shown = new Dictionary<string, object>(item);
			int level = item.ContainsKey("level_item") ? (int)item["level_item"] : 0;
			shown["level_item"] = level;
			shown["extending_time"] = EXTEND_SECONDS * (level + 1);
			shown["skip_extend_time_price"] = Price("money2", EXTEND_SKIP_SHROOMS * (level + 1));
			int skill = Array.FindIndex(m_SkillNames, item.ContainsKey);
			if (skill != -1)
			{
				string name = m_SkillNames[skill];
				shown["effects"] = new Dictionary<string, object> { { "description", EXTEND_EFFECT_TEXT + skill }, { name, item[name] } };
				shown["next_level_effect"] = new Dictionary<string, object> { { name, (int)item[name] + 1 } };
			}
			if (item == hero.ExtendingItem)
			{
				shown["extending_end_time"] = hero.ExtendEnd;
			}
			return new Dictionary<string, object> { { "user_item", shown } };
		}

		/// <summary>
		/// The forger's answer: the item at work as extending_item, or else the items he can improve as
		/// extendable_items.
		/// </summary>
		private static Dictionary<string, object> ForgeState(Character hero)
		{
			if (hero.ExtendingItem != null)
			{
				return Vars(new Dictionary<string, object> { { "extending_item", ForgeItem(hero, hero.ExtendingItem) } });
			}
			List<object> items = new List<object>();
			foreach (Dictionary<string, object> item in hero.Items)
			{
				if (IsExtendable(item))
				{
					items.Add(ForgeItem(hero, item));
				}
			}
			return Vars(new Dictionary<string, object> { { "extendable_items", items } });
		}

		/// <summary>
		/// The item at the forger reaches its next level: level_item + 1 and one point more on each skill it gives;
		/// told as ITEM_EXTEND_FINISHED.
		/// </summary>
		private static void FinishExtend(Account account)
		{
			Character hero = account.Hero;
			Dictionary<string, object> item = hero.ExtendingItem;
			hero.ExtendingItem = null;
			int level = (item.ContainsKey("level_item") ? (int)item["level_item"] : 0) + 1;
			item["level_item"] = level;
			foreach (string skill in m_SkillNames)
			{
				if (item.ContainsKey(skill))
				{
					item[skill] = (int)item[skill] + 1;
				}
			}
			account.Events.Add(new Dictionary<string, object>
			{
				{ "kind", KIND_ITEM_EXTEND_FINISHED },
				{ "key", item["key"] },
				{ "title", item["title"] },
				{ "item_id", item["id"] },
				{ "item_level", level }
			});
		}

		/// <summary>
		/// forge/index/: what the forger has for the hero.
		/// </summary>
		private Dictionary<string, object> ForgeIndex(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			return ForgeState(request.Account.Hero);
		}

		/// <summary>
		/// forge/start_extend/: the forger takes the hero's item of id to give it its next level.
		/// </summary>
		private Dictionary<string, object> ForgeStartExtend(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.ExtendingItem != null)
			{
				return Error(EconomyError.ITEM_ALREADY_TODO);
			}
			string id = request.Get("id") ?? string.Empty;
			Dictionary<string, object> item = hero.Items.Find(i => Convert.ToString(i["id"], CultureInfo.InvariantCulture) == id);
			if (item == null || !IsExtendable(item))
			{
				return Error(EconomyError.SHOP_THING_DONT_HAVE_ITEM);
			}
			int level = item.ContainsKey("level_item") ? (int)item["level_item"] : 0;
			hero.ExtendingItem = item;
			hero.ExtendEnd = Now() + EXTEND_SECONDS * (level + 1);
			return ForgeState(hero);
		}

		/// <summary>
		/// forge/skip_extend/: the item's level is done at once, for the shrooms of skip_extend_time_price.
		/// </summary>
		private Dictionary<string, object> ForgeSkipExtend(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.ExtendingItem == null)
			{
				return ForgeState(hero);
			}
			int level = hero.ExtendingItem.ContainsKey("level_item") ? (int)hero.ExtendingItem["level_item"] : 0;
			int shrooms = EXTEND_SKIP_SHROOMS * (level + 1);
			if (hero.Money2 < shrooms)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= shrooms;
			FinishExtend(request.Account);
			// The array form: beside current_user the client would not hand the forger's items on.
			return Vars(new List<object> { ForgeState(hero)["vars"], new Dictionary<string, object> { { "user", UserTable(request.Account) } } });
		}

		/// <summary>
		/// forge/cancel_extend/: the forger gives the item back as it was.
		/// </summary>
		private Dictionary<string, object> ForgeCancelExtend(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.Hero.ExtendingItem = null;
			return ForgeState(request.Account.Hero);
		}

		/// <summary>
		/// player/get_item/: the hero's item of id (user_item), as the client asks for it again after its improvement.
		/// </summary>
		private Dictionary<string, object> GetItem(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string id = request.Get("id") ?? string.Empty;
			Dictionary<string, object> item = request.Account.Hero.Items.Find(i => Convert.ToString(i["id"], CultureInfo.InvariantCulture) == id);
			if (item == null)
			{
				return Error(EconomyError.SHOP_THING_DONT_HAVE_ITEM);
			}
			return Vars(new Dictionary<string, object> { { "user_item", item } });
		}

		#endregion

		#region Player market

		private const int KIND_MARKET_ITEM = 37;
		// The least a lot may ask (market_min_sell_price_money1/2 of the client's items).
		private const int MARKET_MIN_GOLD = 1;
		private const int MARKET_MIN_SHROOMS = 1;
		// A lot can be taken off for its first hour (unblock_time) and stays on sale for a day (block_end_time).
		private const int MARKET_TAKE_OFF_SECONDS = 3600;
		private const int MARKET_SALE_SECONDS = 86400;

		/// <summary>
		/// A lot as the client reads it: the item with its id, its price and that it is on sale.
		/// </summary>
		private static Dictionary<string, object> LotItem(MarketLot lot)
		{
			Dictionary<string, object> item = new Dictionary<string, object>(lot.Item);
			item["id"] = lot.Id;
			AddGoodsTexts(item);
			Dictionary<string, object> price = new Dictionary<string, object>();
			if (lot.Money1 > 0)
			{
				price.Add("money1", lot.Money1);
			}
			if (lot.Money2 > 0)
			{
				price.Add("money2", lot.Money2);
			}
			item["price"] = price;
			return item;
		}

		/// <summary>
		/// The market as a buyer sees it: for each kind of goods and each currency the cheapest lot of another
		/// seller, as market: [{"item": lot}].
		/// </summary>
		private List<object> MarketList(Account buyer)
		{
			Dictionary<string, MarketLot> cheapest = new Dictionary<string, MarketLot>();
			foreach (MarketLot lot in m_State.MarketLots)
			{
				if (lot.Seller == buyer)
				{
					continue;
				}
				string slot = (string)lot.Item["key"] + (lot.Money1 > 0 ? "/gold" : "/shrooms");
				MarketLot best;
				if (!cheapest.TryGetValue(slot, out best) || lot.Money1 + lot.Money2 < best.Money1 + best.Money2)
				{
					cheapest[slot] = lot;
				}
			}
			List<object> list = new List<object>();
			foreach (MarketLot lot in cheapest.Values)
			{
				list.Add(new Dictionary<string, object> { { "item", LotItem(lot) } });
			}
			return list;
		}

		/// <summary>
		/// market/index/: the market (raw answer: the client reads vars.market).
		/// </summary>
		private Dictionary<string, object> MarketIndex(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			return Vars(new Dictionary<string, object> { { "market", MarketList(request.Account) } });
		}

		/// <summary>
		/// market/buy/: buys lot id: the buyer pays, gets the goods in his bag and the market as it is now; the seller
		/// gets the money and the MARKET_ITEM event. Raw answer (vars.user_item.user_item, vars.market).
		/// </summary>
		private Dictionary<string, object> MarketBuy(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int id = IntField(request, "id");
			MarketLot lot = m_State.MarketLots.Find(l => l.Id == id);
			if (lot == null || lot.Seller == request.Account)
			{
				return Error(EconomyError.MARKET_ITEM_NOT_FOUND);
			}
			if (hero.Money1 < lot.Money1)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money2 + hero.Money3 < lot.Money2)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			m_State.MarketLots.Remove(lot);
			hero.Money1 -= lot.Money1;
			int fromEarned = Math.Min(hero.Money2, lot.Money2);
			hero.Money2 -= fromEarned;
			hero.Money3 -= lot.Money2 - fromEarned;
			Dictionary<string, object> bought = NewItem(hero, (string)lot.Item["key"]);
			hero.Items.Add(bought);
			if (lot.Seller != null)
			{
				lot.Seller.Hero.Money1 += lot.Money1;
				lot.Seller.Hero.Money2 += lot.Money2;
				lot.Seller.Hero.Items.Remove(lot.Item);
				Dictionary<string, object> sold = new Dictionary<string, object> { { "kind", KIND_MARKET_ITEM }, { "buyer_name", hero.Name }, { "item_title", lot.Item["title"] }, { "item_id", lot.Item["id"] } };
				sold.Add(lot.Money1 > 0 ? "money1" : "money2", lot.Money1 > 0 ? lot.Money1 : lot.Money2);
				lot.Seller.Events.Add(sold);
			}
			Dictionary<string, object> answer = CurrentUser(request.Account);
			Dictionary<string, object> vars = (Dictionary<string, object>)answer["vars"];
			vars.Add("user_item", new Dictionary<string, object> { { "user_item", bought } });
			vars.Add("market", MarketList(request.Account));
			return answer;
		}

		/// <summary>
		/// market/put_for_sale/: the hero's essence or ingredient id goes on sale for money1 gold or money2 shrooms;
		/// it stays in his bag, blocked, until sold or taken off. Answered with the item (user_item).
		/// </summary>
		private Dictionary<string, object> MarketPutForSale(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			string id = request.Get("id") ?? string.Empty;
			Dictionary<string, object> item = hero.Items.Find(i => Convert.ToString(i["id"], CultureInfo.InvariantCulture) == id);
			if (item == null)
			{
				return Error(EconomyError.MARKET_ITEM_NOT_FOUND);
			}
			string key = (string)item["key"];
			if (!key.StartsWith("i_", StringComparison.Ordinal) && !key.StartsWith("e_", StringComparison.Ordinal))
			{
				return Error(EconomyError.MARKET_YOU_CANT_SELL_THIS_ITEM);
			}
			if (item.ContainsKey("blocked") && (bool)item["blocked"])
			{
				return Error(EconomyError.MARKET_ALREADY_IN_MARKET);
			}
			int money1 = IntField(request, "money1");
			int money2 = IntField(request, "money2");
			if ((money1 > 0) == (money2 > 0))
			{
				return Error(EconomyError.MARKET_PRICE_CANT_BE_NULL);
			}
			if ((money1 > 0 && money1 < MARKET_MIN_GOLD) || (money2 > 0 && money2 < MARKET_MIN_SHROOMS))
			{
				return Error(EconomyError.MARKET_LOWER_THEN_MIN_PRICE);
			}
			item["blocked"] = true;
			item["price"] = new Dictionary<string, object> { { money1 > 0 ? "money1" : "money2", money1 > 0 ? money1 : money2 } };
			item["start_block_time"] = Now();
			item["unblock_time"] = Now() + MARKET_TAKE_OFF_SECONDS;
			item["block_end_time"] = Now() + MARKET_SALE_SECONDS;
			m_State.MarketLots.Add(new MarketLot { Id = m_State.NextLotId(), Seller = request.Account, Item = item, Money1 = money1, Money2 = money2 });
			return Vars(new Dictionary<string, object> { { "user_item", item } });
		}

		/// <summary>
		/// market/take_off/: the hero's item id comes off the market, back to his use; answered with the user table
		/// and his items.
		/// </summary>
		private Dictionary<string, object> MarketTakeOff(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string id = request.Get("id") ?? string.Empty;
			MarketLot lot = m_State.MarketLots.Find(l => l.Seller == request.Account && Convert.ToString(l.Item["id"], CultureInfo.InvariantCulture) == id);
			if (lot == null || (int)lot.Item["unblock_time"] < Now())
			{
				return Error(EconomyError.MARKET_CANT_TAKE_OFF);
			}
			m_State.MarketLots.Remove(lot);
			lot.Item.Remove("blocked");
			lot.Item.Remove("price");
			lot.Item.Remove("start_block_time");
			lot.Item.Remove("unblock_time");
			lot.Item.Remove("block_end_time");
			return CurrentItems(request);
		}

		#endregion

		#region Merchant

		// The shrooms "new goods" costs (shop_new_items_price in player/prices/).
		private const int NEW_GOODS_SHROOMS = 2;

		/// <summary>
		/// The merchant's stock as this hero sees it: the catalogue (ShopStock()), and after the hero has paid for
		/// new goods (shop/regenerate/), the same goods made anew: each piece's bonus and price drawn again from the
		/// hero's shop seed, so that the offer stays the same between requests.
		/// </summary>
		private static List<KeyValuePair<string, Dictionary<string, object>>> ShopStock(Account account)
		{
			List<KeyValuePair<string, Dictionary<string, object>>> stock = ShopStock();
			if (account == null || account.Hero.ShopSeed == 0)
			{
				return stock;
			}
			Random random = new Random(account.Hero.ShopSeed);
			foreach (KeyValuePair<string, Dictionary<string, object>> entry in stock)
			{
				Dictionary<string, object> item = entry.Value;
				int extra = random.Next(3);
				foreach (string skill in m_SkillNames)
				{
					if (item.ContainsKey(skill))
					{
						item[skill] = (int)item[skill] + extra;
					}
				}
				Dictionary<string, object> price = (Dictionary<string, object>)item["price"];
				int gold = (int)price["money1"] * (4 + extra) / 4;
				price["money1"] = gold;
				item["sell_cost_money1"] = gold / 2;
			}
			return stock;
		}

		/// <summary>
		/// The stock item a client's {"key", "position"} names, or null.
		/// </summary>
		private static Dictionary<string, object> StockItem(Account account, string key, string position)
		{
			foreach (KeyValuePair<string, Dictionary<string, object>> entry in ShopStock(account))
			{
				if ((string)entry.Value["key"] == key && Convert.ToString(entry.Value["shop_position"], CultureInfo.InvariantCulture) == position)
				{
					return entry.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Buys the goods of the form's items ([{"key", "position"[, "amount"]}], Item.ToJson): each checked against
		/// the stock, the hero's level and money, then paid and given to the hero (worn when inUse). Answered with the
		/// user table; the client fetches the items after the deal. A potion put in one of the hero's potion places is
		/// not kept by the client itself (BaseScreenInventoryHandler.OnUseOrBuyItemResult): the answer then tells the
		/// hero's items too.
		/// </summary>
		private Dictionary<string, object> BuyGoods(Request request, bool inUse)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			List<Dictionary<string, object>> goods = new List<Dictionary<string, object>>();
			List<int> amounts = new List<int>();
			int gold = 0;
			int shrooms = 0;
			try
			{
				using (System.Text.Json.JsonDocument items = System.Text.Json.JsonDocument.Parse(request.Get("items") ?? "[]"))
				{
					foreach (System.Text.Json.JsonElement entry in items.RootElement.EnumerateArray())
					{
						System.Text.Json.JsonElement value;
						string key = entry.TryGetProperty("key", out value) ? value.ToString() : string.Empty;
						string position = entry.TryGetProperty("position", out value) ? value.ToString() : "0";
						int amount = entry.TryGetProperty("amount", out value) && value.ValueKind == System.Text.Json.JsonValueKind.Number ? Math.Max(1, value.GetInt32()) : 1;
						Dictionary<string, object> stock = StockItem(request.Account, key, position);
						if (stock == null)
						{
							return Error(EconomyError.SHOP_THING_CANT_BUY);
						}
						if (hero.Level < (int)stock["required_level"])
						{
							return Error(EconomyError.SHOP_THING_CANT_BUY);
						}
						Dictionary<string, object> price = (Dictionary<string, object>)stock["price"];
						gold += amount * (price.ContainsKey("money1") ? (int)price["money1"] : 0);
						shrooms += amount * (price.ContainsKey("money2") ? (int)price["money2"] : 0);
						goods.Add(stock);
						amounts.Add(amount);
					}
				}
			}
			catch (Exception ex) when (ex is System.Text.Json.JsonException || ex is InvalidOperationException)
			{
				return Error(EconomyError.INVALID_PARAMETRS);
			}
			if (hero.Money1 < gold)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money2 < shrooms)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money1 -= gold;
			hero.Money2 -= shrooms;
			for (int i = 0; i < goods.Count; i++)
			{
				for (int n = 0; n < amounts[i]; n++)
				{
					Dictionary<string, object> item = new Dictionary<string, object>(goods[i]);
					item.Remove("shop_position");
					item.Remove("price");
					item["id"] = NewItemId(hero);
					item["in_use"] = false;
					hero.Items.Add(item);
					if (inUse)
					{
						PutToUse(hero, item);
					}
				}
			}
			return inUse && goods.Exists(g => ItemPlace((string)g["key"]) == "potions" && g.ContainsKey("active_hours")) ? CurrentItems(request) : CurrentUser(request.Account);
		}

		/// <summary>
		/// v1/shop/buy/: goods into the hero's bag.
		/// </summary>
		private Dictionary<string, object> ShopBuy(Request request)
		{
			return BuyGoods(request, false);
		}

		/// <summary>
		/// shop/buy_and_use/: goods put to use at once (PutToUse: gear is worn, a potion drunk, a box opened).
		/// </summary>
		private Dictionary<string, object> ShopBuyAndUse(Request request)
		{
			return BuyGoods(request, true);
		}

		/// <summary>
		/// Sends to the bag the gear the hero wears in the place of the key (potions and boosts are many a place).
		/// </summary>
		private static void TakeOffPlace(Character hero, string key)
		{
			string place = ItemPlace(key);
			if (place == "potions" || place == "boost")
			{
				return;
			}
			foreach (Dictionary<string, object> other in hero.Items)
			{
				if (ItemPlace((string)other["key"]) == place)
				{
					other["in_use"] = false;
				}
			}
		}

		/// <summary>
		/// The hero's items named by the form's ids (comma-separated), or null when one is not his.
		/// </summary>
		private static List<Dictionary<string, object>> ItemsOf(Character hero, Request request)
		{
			List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
			foreach (string id in (request.Get("ids") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Dictionary<string, object> item = hero.Items.Find(i => Convert.ToString(i["id"], CultureInfo.InvariantCulture) == id.Trim());
				if (item == null)
				{
					return null;
				}
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// v1/shop/take_off/: the hero takes off the items of ids; they go to the bag.
		/// </summary>
		private Dictionary<string, object> ShopTakeOff(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<Dictionary<string, object>> items = ItemsOf(request.Account.Hero, request);
			if (items == null)
			{
				return Error(EconomyError.SHOP_THING_DONT_HAVE_ITEM);
			}
			foreach (Dictionary<string, object> item in items)
			{
				item["in_use"] = false;
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// v1/shop/sale/: the merchant buys the items of ids for their sell cost (sell_cost_money1/2).
		/// </summary>
		private Dictionary<string, object> ShopSale(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			List<Dictionary<string, object>> items = ItemsOf(hero, request);
			if (items == null)
			{
				return Error(EconomyError.SHOP_THING_DONT_HAVE_ITEM);
			}
			foreach (Dictionary<string, object> item in items)
			{
				hero.Money1 += item.ContainsKey("sell_cost_money1") ? (int)item["sell_cost_money1"] : 0;
				hero.Money2 += item.ContainsKey("sell_cost_money2") ? (int)item["sell_cost_money2"] : 0;
				hero.Items.Remove(item);
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// shop/regenerate/: new goods for NEW_GOODS_SHROOMS shrooms; answered with the new stock as merchant (the
		/// same lists as v2/shop/items/) and the user table.
		/// </summary>
		private Dictionary<string, object> ShopRegenerate(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Money2 < NEW_GOODS_SHROOMS)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= NEW_GOODS_SHROOMS;
			hero.ShopSeed = m_State.Random.Next(1, int.MaxValue);
			// The array form: beside current_user the client would not read merchant.
			return Vars(new List<object> { ShopItems(request)["vars"], new Dictionary<string, object> { { "user", UserTable(request.Account) } } });
		}

		/// <summary>
		/// A new item id for the hero: one past his highest.
		/// </summary>
		private static int NewItemId(Character hero)
		{
			int id = 0;
			foreach (Dictionary<string, object> item in hero.Items)
			{
				id = Math.Max(id, Convert.ToInt32(item["id"], CultureInfo.InvariantCulture));
			}
			return id + 1;
		}

		#endregion

		#region Shrooms dealer

		// The invited friend's bonus to the one who invited him (IVITE_BONUS).
		private const int KIND_IVITE_BONUS = 99;
		private const int INVITE_BONUS_SHROOMS = 5;

		/// <summary>
		/// dealer/in_app_revenue_systems/: the offer walls the dealer may offer, of those the client knows
		/// (ShroomDealerHandlerNew: dalvanex), revenue_systems (ArrayListNotifyAction).
		/// </summary>
		private Dictionary<string, object> RevenueSystems(Request request)
		{
			return Vars(new Dictionary<string, object> { { "revenue_systems", new List<object> { "dalvanex" } } });
		}

		/// <summary>
		/// dealer/prices/: the dealer's rates (InitTableAction -> PriceRegistry, and the dealer's own reader): shrooms
		/// per dollar, the bonus shrooms by pack size ("min..max"), the web portals' currency rates.
		/// </summary>
		private Dictionary<string, object> DealerPrices(Request request)
		{
			Dictionary<string, object> bonus = new Dictionary<string, object>
			{
				{ "1..49", 0 },
				{ "50..149", 10 },
				{ "150..499", 40 },
				{ "500..999", 100 },
				{ "1000..100000", 250 }
			};
			Dictionary<string, object> prices = new Dictionary<string, object>
			{
				{ "rate_for_one_dollar", 10 },
				{ "money2_bonus_packs", bonus },
				{ "dealer_dollar_to_arm", 1 },
				{ "dealer_dollar_to_ok", 1 }
			};
			return Vars(new Dictionary<string, object> { { "prices", prices } });
		}

		/// <summary>
		/// dealer/buy_gold/: shrooms=N shrooms (earned ones first, then bought ones) for round(N^1.5 / 0.188) gold,
		/// the rate the dealer's slider shows.
		/// </summary>
		private Dictionary<string, object> BuyGold(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int shrooms = IntField(request, "shrooms");
			if (shrooms <= 0)
			{
				return Error(EconomyError.INVALID_PARAMETRS);
			}
			if (hero.Money2 + hero.Money3 < shrooms)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			int fromEarned = Math.Min(hero.Money2, shrooms);
			hero.Money2 -= fromEarned;
			hero.Money3 -= shrooms - fromEarned;
			hero.Money1 += (int)Math.Round(Math.Pow(shrooms, 1.5) / 0.188, MidpointRounding.ToEven);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// dealer/buy_jettons/: shrooms=N bought shrooms (money3) for 10 N tokens; earned shrooms do not pay for
		/// tokens (GLOBAL_NOT_ENOUGH_MONEY3, the dealer's notice).
		/// </summary>
		private Dictionary<string, object> BuyTokens(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int shrooms = IntField(request, "shrooms");
			if (shrooms <= 0)
			{
				return Error(EconomyError.INVALID_PARAMETRS);
			}
			if (hero.Money3 < shrooms)
			{
				return Error(EconomyError.GLOBAL_NOT_ENOUGH_MONEY3);
			}
			hero.Money3 -= shrooms;
			hero.Money4 += shrooms * 10;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// dealer/mgates_url/: the web payment page of the portal (the client adds amount and bonus). The stand-in has
		/// no payment portal: the page is its own address, which takes no payment.
		/// </summary>
		private Dictionary<string, object> PaymentUrl(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			return Vars(new Dictionary<string, object> { { "url", request.BaseUrl + "pay/?user=" + request.Account.Id } });
		}

		/// <summary>
		/// dealer/mgates_balance/: the portal account's balance; nothing was ever paid in.
		/// </summary>
		private Dictionary<string, object> PaymentBalance(Request request)
		{
			return Vars(new Dictionary<string, object> { { "arm", 0 } });
		}

		/// <summary>
		/// dealer/buy_shrooms_market_v3/: a store purchase (data, signature) to be checked and credited. The stand-in
		/// holds no store key to check a signature with, so no purchase is valid: result false, nothing credited,
		/// and the client does not consume the purchase.
		/// </summary>
		private Dictionary<string, object> BuyShroomsMarket(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string token = string.Empty;
			try
			{
				using (System.Text.Json.JsonDocument data = System.Text.Json.JsonDocument.Parse(request.Get("data") ?? string.Empty))
				{
					System.Text.Json.JsonElement value;
					if (data.RootElement.ValueKind == System.Text.Json.JsonValueKind.Object && data.RootElement.TryGetProperty("purchaseToken", out value))
					{
						token = value.ToString();
					}
				}
			}
			catch (System.Text.Json.JsonException)
			{
			}
			Console.WriteLine("  store purchase not verified (no store key): nothing credited");
			return Vars(new Dictionary<string, object> { { "market_v3", new Dictionary<string, object> { { "token", token }, { "result", false } } } });
		}

		/// <summary>
		/// player/set_referal/: invite_code names the player who invited this one; once only. The inviter gets
		/// INVITE_BONUS_SHROOMS and the IVITE_BONUS event. Answered as set_referal (referer_id, referer_name).
		/// </summary>
		private Dictionary<string, object> SetReferral(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			string code = (request.Get("invite_code") ?? string.Empty).Trim();
			if (code.Length == 0)
			{
				return Error(EconomyError.INVITE_CODE_CANT_BE_BLANK);
			}
			if (account.RefererId != 0)
			{
				return Error(EconomyError.USER_ALREADY_HAVE_REFERER);
			}
			Account referer = m_State.FindByInviteCode(code);
			if (referer == null || referer == account)
			{
				return Error(EconomyError.NO_REFERER_WITH_THIS_INVITE_CODE);
			}
			account.RefererId = referer.Id;
			referer.Hero.Money2 += INVITE_BONUS_SHROOMS;
			referer.Events.Add(new Dictionary<string, object> { { "kind", KIND_IVITE_BONUS }, { "name", account.Hero.Name }, { "money2", INVITE_BONUS_SHROOMS } });
			Dictionary<string, object> referal = new Dictionary<string, object> { { "referer_id", referer.Id }, { "referer_name", referer.Hero.Name } };
			return Vars(new Dictionary<string, object> { { "set_referal", referal } });
		}

		/// <summary>
		/// The player's own invite code (invite_code in the user table).
		/// </summary>
		internal static string InviteCode(Account account)
		{
			return "INV" + account.Id.ToString(CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
