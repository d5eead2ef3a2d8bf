// Stand-in for the game's server: the dragon raid (dragon/index, dragon/attack with hits and shop buys, dragon/top5,
// dragon/exit, dragon/rating) and the dragon_arrived notice that every answer carries while the dragon is over the
// villages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace GameServer
{
	internal partial class Handlers
	{
		// The client's error when there is no dragon to fight (DragonMapHandler.OnDragonIndex goes back to the village).
		private const int DRAGON_NOT_FOUND = 13901;
		// The shrooms (money2) one unit of each raid good costs, keyed by BuyPacketData.BuyType's names.
		private static readonly Dictionary<string, int> m_DragonPrices = new Dictionary<string, int>
		{
			{ "fire", 2 }, { "shot", 3 }, { "shield", 2 }, { "trajectory", 1 }, { "health", 1 }
		};
		// Gold earned per point of damage dealt to the dragon, and experience per 10 points.
		private const int DRAGON_GOLD_PER_DAMAGE = 1;

		private void RegisterDragon()
		{
			m_Table.Add("dragon/index", DragonIndex);
			m_Table.Add("dragon/attack", DragonAttack);
			m_Table.Add("dragon/top5", DragonTop5);
			m_Table.Add("dragon/exit", DragonExit);
			m_Table.Add("dragon/rating", DragonRating);
		}

		/// <summary>
		/// While the dragon is over the villages, a created hero's every answer carries dragon_arrived at the top
		/// level: the Unix time it flies away (ServerHandler sets the client's dragon timer from it).
		/// </summary>
		private void AddDragonArrived(Account account, Dictionary<string, object> answer)
		{
			Dragon dragon = m_State.Dragon;
			if (dragon != null && account != null && account.Hero.Created && !answer.ContainsKey("dragon_arrived"))
			{
				answer.Add("dragon_arrived", dragon.WillFlyAt);
			}
		}

		/// <summary>
		/// dragon/index: the dragon (DragonAI.Update), the hero's raid stock (PlayerStats.Update), the prices of one
		/// unit (dragon_prices) and the fight settings (dragon_config). No dragon: error 13901.
		/// </summary>
		private Dictionary<string, object> DragonIndex(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dragon dragon = m_State.Dragon;
			if (dragon == null)
			{
				return Error(DRAGON_NOT_FOUND);
			}
			Character hero = request.Account.Hero;
			JoinDragon(hero, dragon);
			Dictionary<string, object> prices = new Dictionary<string, object>();
			foreach (KeyValuePair<string, int> price in m_DragonPrices)
			{
				prices.Add(price.Key, price.Value);
			}
			Dictionary<string, object> config = new Dictionary<string, object>
			{
				{ "damage_percent_to_user", 20 },
				{ "stage_1_hits", 10 },
				{ "stage_2_hits", 3 },
				{ "stage_3_hits", 1 },
				{ "money2_prizes", new List<int>(GameState.DragonPrizes) }
			};
			return Vars(new Dictionary<string, object>
			{
				{ "dragon", DragonTable(dragon) },
				{ "dragonuser", DragonUserTable(hero) },
				{ "dragon_prices", prices },
				{ "dragon_config", config }
			});
		}

		/// <summary>
		/// dragon/attack: applies the batch of hits (hits, a JSON array: hit, dragon_hit, buy, switch_tumbler) and
		/// answers the dragon and the hero's raid stock, with the user table at the top level (the shrooms paid).
		/// </summary>
		private Dictionary<string, object> DragonAttack(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dragon dragon = m_State.Dragon;
			if (dragon == null)
			{
				return Error(DRAGON_NOT_FOUND);
			}
			Character hero = request.Account.Hero;
			JoinDragon(hero, dragon);
			ApplyHits(hero, dragon, request.Get("hits"));
			Dictionary<string, object> answer = Vars(new Dictionary<string, object>
			{
				{ "dragon", DragonTable(dragon) },
				{ "dragonuser", DragonUserTable(hero) }
			});
			answer.Add("current_user", new Dictionary<string, object> { { "user", UserTable(request.Account) } });
			return answer;
		}

		/// <summary>
		/// dragon/exit/: the hits still pending when the hero leaves the raid are applied; nothing is read back.
		/// </summary>
		private Dictionary<string, object> DragonExit(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dragon dragon = m_State.Dragon;
			if (dragon != null)
			{
				JoinDragon(request.Account.Hero, dragon);
				ApplyHits(request.Account.Hero, dragon, request.Get("hits"));
			}
			return Vars(new List<object>());
		}

		/// <summary>
		/// dragon/rating/: a page (from 1, 20 rows) of the fighters of the dragon dragon_id as dragon_rating: rating
		/// rows (position, user_name, points, reward), total_pages, and the hero's own user_place.
		/// </summary>
		private Dictionary<string, object> DragonRating(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			const int pageSize = 20;
			List<Account> fighters = m_State.DragonFighters(IntField(request, "dragon_id"));
			int page = Math.Max(1, IntField(request, "page"));
			List<object> rows = new List<object>();
			for (int i = (page - 1) * pageSize; i < fighters.Count && i < page * pageSize; i++)
			{
				rows.Add(new Dictionary<string, object>
				{
					{ "position", i + 1 },
					{ "user_name", fighters[i].Hero.Name },
					{ "points", fighters[i].Hero.DragonDamage },
					{ "reward", fighters[i].Hero.DragonRewardMoney1 }
				});
			}
			Dictionary<string, object> rating = new Dictionary<string, object>
			{
				{ "rating", rows },
				{ "total_pages", Math.Max(1, (fighters.Count + pageSize - 1) / pageSize) }
			};
			int own = fighters.IndexOf(request.Account);
			if (own >= 0)
			{
				rating.Add("user_place", new Dictionary<string, object> { { "position", own + 1 }, { "page", own / pageSize + 1 } });
			}
			return Vars(new Dictionary<string, object> { { "dragon_rating", rating } });
		}

		/// <summary>
		/// dragon/top5: the five heroes who have dealt the dragon over the villages most damage, as top5 (EntryCollection.Init reads
		/// user_id, user_name, damage, reward).
		/// </summary>
		private Dictionary<string, object> DragonTop5(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dragon dragon = m_State.Dragon;
			List<Account> fighters = dragon != null ? m_State.DragonFighters(dragon.Id) : new List<Account>();
			List<object> rows = new List<object>();
			for (int i = 0; i < fighters.Count && i < 5; i++)
			{
				Character hero = fighters[i].Hero;
				rows.Add(new Dictionary<string, object>
				{
					{ "user_id", fighters[i].Id },
					{ "user_name", hero.Name },
					{ "damage", hero.DragonDamage },
					{ "reward", hero.DragonRewardMoney1 }
				});
			}
			return Vars(new Dictionary<string, object> { { "top5", rows } });
		}

		/// <summary>
		/// A hero's first request in a new dragon's raid clears the damage and reward of the last one.
		/// </summary>
		private static void JoinDragon(Character hero, Dragon dragon)
		{
			if (hero.DragonId != dragon.Id)
			{
				hero.DragonId = dragon.Id;
				hero.DragonDamage = 0;
				hero.DragonRewardMoney1 = 0;
				hero.DragonRewardExperience = 0;
			}
		}

		/// <summary>
		/// The hits of a batch, in order: a hit on the dragon takes its life and pays the hero gold and experience,
		/// the dragon's hit takes the hero's life (a shield charge, switched on, takes it instead), a buy is paid in
		/// shrooms (refused when they are short), a switch turns the shield or the trajectory on or off.
		/// </summary>
		private static void ApplyHits(Character hero, Dragon dragon, string hits)
		{
			if (string.IsNullOrEmpty(hits))
			{
				return;
			}
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(hits);
			}
			catch (JsonException)
			{
				Console.WriteLine("  hits is not JSON: " + hits);
				return;
			}
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Array)
				{
					return;
				}
				foreach (JsonElement entry in doc.RootElement.EnumerateArray())
				{
					JsonElement body;
					if (entry.TryGetProperty("hit", out body))
					{
						int damage = Math.Clamp((int)Number(body, "damage"), 0, dragon.Life);
						dragon.Life -= damage;
						hero.DragonDamage += damage;
						hero.DragonRewardMoney1 += damage * DRAGON_GOLD_PER_DAMAGE;
						hero.Money1 += damage * DRAGON_GOLD_PER_DAMAGE;
						int experience = hero.DragonDamage / 10 - hero.DragonRewardExperience;
						hero.DragonRewardExperience += experience;
						hero.Experience += experience;
					}
					else if (entry.TryGetProperty("dragon_hit", out body))
					{
						if (hero.DragonUseShield && hero.DragonShield > 0)
						{
							hero.DragonShield--;
						}
						else
						{
							hero.Life = Math.Max(0, hero.Life - (int)Math.Ceiling(Number(body, "damage")));
						}
					}
					else if (entry.TryGetProperty("buy", out body))
					{
						Buy(hero, body.TryGetProperty("item", out JsonElement item) ? item.GetString() : null, Math.Max(1, (int)Number(body, "count")));
					}
					else if (entry.TryGetProperty("switch_tumbler", out body))
					{
						if (body.GetString() == "shield")
						{
							hero.DragonUseShield = !hero.DragonUseShield;
						}
						else if (body.GetString() == "trajectory")
						{
							hero.DragonUseTrajectory = !hero.DragonUseTrajectory;
						}
					}
				}
			}
		}

		private static void Buy(Character hero, string item, int count)
		{
			int price;
			if (item == null || !m_DragonPrices.TryGetValue(item, out price) || hero.Money2 < price * count)
			{
				Console.WriteLine("  dragon buy refused: " + item + " x" + count);
				return;
			}
			hero.Money2 -= price * count;
			switch (item)
			{
				case "fire":
					hero.DragonFire += count;
					break;
				case "shot":
					hero.DragonShots += count;
					break;
				case "shield":
					hero.DragonShield += count;
					break;
				case "trajectory":
					hero.DragonTrajectory += count;
					break;
				case "health":
					hero.Life = Math.Min(hero.MaxLife, hero.Life + count * Math.Max(1, hero.MaxLife / 4));
					break;
			}
		}

		private static double Number(JsonElement body, string key)
		{
			JsonElement value;
			if (!body.TryGetProperty(key, out value))
			{
				return 0;
			}
			if (value.ValueKind == JsonValueKind.Number)
			{
				return value.GetDouble();
			}
			double number;
			return value.ValueKind == JsonValueKind.String && double.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		/// <summary>
		/// The dragon as DragonAI.Update reads it.
		/// </summary>
		private static Dictionary<string, object> DragonTable(Dragon dragon)
		{
			return new Dictionary<string, object>
			{
				{ "id", dragon.Id },
				{ "name", dragon.Name },
				{ "max_life", dragon.MaxLife },
				{ "life", dragon.Life },
				{ "arrived_at", dragon.ArrivedAt },
				{ "will_fly_at", dragon.WillFlyAt }
			};
		}

		/// <summary>
		/// The hero's raid stock and reward as PlayerStats.Update reads it (money1 and experience are the reward).
		/// </summary>
		private static Dictionary<string, object> DragonUserTable(Character hero)
		{
			return new Dictionary<string, object>
			{
				{ "fire", hero.DragonFire },
				{ "shots", hero.DragonShots },
				{ "shield", hero.DragonShield },
				{ "trajectory", hero.DragonTrajectory },
				{ "use_shield", hero.DragonUseShield },
				{ "use_trajectory", hero.DragonUseTrajectory },
				{ "damage", hero.DragonDamage },
				{ "money1", hero.DragonRewardMoney1 },
				{ "money2", 0 },
				{ "experience", hero.DragonRewardExperience }
			};
		}
	}
}
