// Stand-in for the game's server: the commands of the fighting and tavern jobs (arena and zombies, oracle, guard
// duty, dragon raid, tavern, quests and their mini-games, slot machine).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal partial class Handlers
	{
		private const int RACE_ZOMBIE = 4;
		// Arena: a search by strength or name costs a gold piece, a zombie a shroom; a fight is followed by a short
		// cooldown (eat_shroom ends it); restore_fights refills the fights for shrooms.
		private const int SEARCH_GOLD = 1;
		private const int ZOMBIE_SHROOMS = 1;
		private const int FIGHT_COOLDOWN = 60;
		private const int EAT_SHROOM_PRICE = 1;
		private const int RESTORE_FIGHTS_PRICE = 3;
		private const int FORECAST_PRICE = 2;
		private const int FIGHT_ROUNDS = 3;
		// Guard duty: hours a day, the gold each hour earns, the shrooms for each hour beyond the day's.
		private const int GUARD_MAX_HOURS = 8;
		private const int GUARD_GOLD_PER_HOUR = 10;
		private const int GUARD_EXTRA_HOUR_PRICE = 2;

		// EKind of the client's events.
		private const int KIND_QUEST_SUCCESS = 7;
		private const int KIND_QUEST_FAIL = 8;
		private const int KIND_GUARD_FINISHED = 9;
		// Tavern: the energy a hero can hold, and the bartender's drinks (name, energy in percent of it, shrooms).
		private const int MAX_ENERGY = 120;
		private static readonly object[][] m_Drinks = { new object[] { "beer", 25, 1 }, new object[] { "cocktail", 50, 2 }, new object[] { "shot", 100, 3 } };
		// The quests (name, description, minutes, energy, location, boss, gold, experience, shrooms, mini-game, the
		// boss's name); the quest card shows the minutes (quest_duration) as the energy too, so the two are the same.
		// Each ends in a fight with its boss; there is time to play its mini-game through by typed commands.
		private static readonly object[][] m_Quests =
		{
			new object[] { "Rats in the cellar", "The innkeeper's cellar is full of rats. Drive out their king.", 30, 30, 1, 2, 20, 4, 0, "puzzle_swap", "Rat King" },
			new object[] { "The barbarian's toll", "A barbarian takes a toll on the road to the mill. Make him stop.", 60, 60, 2, 1, 40, 6, 1, "puzzle_shuffle", "Barbarian" },
			new object[] { "Bones in the crypt", "Something walks in the old crypt at night. Find out what.", 120, 120, 3, 4, 70, 9, 2, "hidden_object", "Skeleton" }
		};
		private static readonly string[] m_MiniGames = { "puzzle_swap", "puzzle_shuffle", "hidden_object", "none" };
		// Hidden objects: the seconds to find them in, the shrooms the help costs, and the pack of the quests' locations
		// (the client's resource ho_LL_P): each object's id (also its name's text id) and its rectangle (x, y, width,
		// height; from the top left of the 800x480 picture).
		private const int HO_SECONDS = 30;
		private const int HO_HELP_PRICE = 1;
		private const string HO_PACK = "1";
		private static readonly int[][] m_HiddenObjects =
		{
			new[] { 2100, 90, 140, 64, 64 }, new[] { 2101, 300, 330, 48, 72 }, new[] { 2102, 520, 180, 56, 40 }, new[] { 2103, 660, 300, 72, 48 }
		};

		// Slot machine: the reels' symbols are 1..8 (artifact, shroom, coin, clover, horseshoe, eye, minion, shovel);
		// comb_01..comb_11 pay their coefficient times the bet; a jackpot needs at least the least bet.
		private const int SLOT_ARTIFACT = 1;
		private const int SLOT_SHOVEL = 8;
		private const int SLOT_JACKPOT_BET_GOLD = 10;
		private const int SLOT_JACKPOT_BET_SHROOMS = 2;
		private static readonly int[] m_SlotCoefficients = { 0, 100, 50, 30, 20, 15, 10, 8, 6, 5, 2, 1 };
		// The three-of-a-kind combination of each symbol.
		private static readonly int[] m_SlotTriples = { 0, 1, 2, 3, 4, 5, 7, 8, 9 };

		private static readonly string[] m_ResidentNames = { "Grimbold", "Hilda", "Ottokar", "Brunhild", "Wendel", "Ragna", "Sigurd", "Alva" };

		private void RegisterFight()
		{
			m_Table.Add("v1/fight/find", FightFind);
			m_Table.Add("v1/fight/attack", FightAttack);
			m_Table.Add("v1/fight/attack_zombie", FightAttackZombie);
			m_Table.Add("v1/fight/get_log", FightGetLog);
			m_Table.Add("fight/eat_shroom", FightEatShroom);
			m_Table.Add("fight/restore_fights", FightRestoreFights);
			m_Table.Add("fight/forecast", FightForecast);
			m_Table.Add("guard/index", GuardIndex);
			m_Table.Add("v1/guard/start", GuardStart);
			m_Table.Add("guard/resume_guarding", GuardResume);
			m_Table.Add("guard/cancel", GuardCancel);
			m_Table.Add("tavern/bartender", TavernBartender);
			m_Table.Add("tavern/buy", TavernBuy);
			m_Table.Add("tavern/list", TavernList);
			m_Table.Add("tavern/start_quest", TavernStartQuest);
			m_Table.Add("tavern/current_quest", TavernCurrentQuest);
			m_Table.Add("tavern/cancel_quest", TavernCancelQuest);
			m_Table.Add("tavern/skip_quest", TavernSkipQuest);
			m_Table.Add("tavern/play_mini_game", TavernPlayMiniGame);
			m_Table.Add("tavern/pay_for_ho_help", TavernPayForHoHelp);
			m_Table.Add("gambling/slot_machine_index", SlotMachineIndex);
			m_Table.Add("gambling/start_slot_machine", SlotMachineStart);
			m_Table.Add("gambling/slot_machine_finish", SlotMachineFinish);
			m_Table.Add("gambling/slot_machine_mini_game", SlotMachineMiniGame);
		}

		/// <summary>
		/// These jobs' part of the user table: the fight, guard, quest and slot machine timers (seconds left and
		/// length; 0 and 0 stop the client's timer) and the fights the bar can hold.
		/// </summary>
		private static void AddFightKeys(Character hero, Dictionary<string, object> user)
		{
			int now = Now();
			user.Add("fight_timer", Math.Max(0, hero.FightEnd - now));
			user.Add("fight_timer_length", hero.FightEnd > now ? hero.FightLength : 0);
			user.Add("guard_timer", hero.GuardHours == 0 ? 0 : Math.Max(0, hero.GuardEnd - now));
			user.Add("guard_timer_length", hero.GuardHours == 0 ? 0 : hero.GuardLength);
			user.Add("quest_timer", hero.Quest == 0 ? 0 : Math.Max(0, hero.QuestEnd - now));
			user.Add("quest_timer_length", hero.Quest == 0 ? 0 : hero.QuestLength);
			user.Add("max_available_fights", hero.MaxFights);
		}

		/// <summary>
		/// These jobs' prices (PriceBase.Create by key).
		/// </summary>
		private static void AddFightPrices(Dictionary<string, object> prices)
		{
			prices.Add("search_opponent_prices", new Dictionary<string, object>
			{
				{ "weak", Price("money1", SEARCH_GOLD) },
				{ "equal", Price("money1", SEARCH_GOLD) },
				{ "strong", Price("money1", SEARCH_GOLD) },
				{ "zombie", Price("money2", ZOMBIE_SHROOMS) }
			});
			prices.Add("forecast_price", Price("money2", FORECAST_PRICE));
			prices["restore_fights_price"] = Price("money2", RESTORE_FIGHTS_PRICE);
			prices["cancel_fight_timer"] = Price("money2", EAT_SHROOM_PRICE);
			prices["guard_resume_price"] = Price("money2", GUARD_EXTRA_HOUR_PRICE);
			prices.Add("guard_reward_per_unit", GUARD_GOLD_PER_HOUR);
		}

		/// <summary>
		/// Before each request: a guard shift that has come to its end pays its gold and experience.
		/// </summary>
		private void SettleFight(Account account)
		{
			if (account == null)
			{
				return;
			}
			Character hero = account.Hero;
			if (hero.GuardHours != 0 && Now() >= hero.GuardEnd)
			{
				hero.Money1 += hero.GuardHours * GUARD_GOLD_PER_HOUR;
				int experience = m_State.Random.Next(hero.GuardHours + 1);
				FightExperience(hero, experience);
				account.Events.Add(new Dictionary<string, object>
				{
					{ "kind", KIND_GUARD_FINISHED }, { "money1", hero.GuardHours * GUARD_GOLD_PER_HOUR }, { "experience", experience }
				});
				hero.GuardHours = 0;
			}
			if (hero.Quest != 0 && Now() >= hero.QuestEnd)
			{
				Dictionary<string, object> log = QuestFight(account);
				Dictionary<string, object> quest = TavernQuest(hero, hero.Quest - 1);
				Dictionary<string, object> done = new Dictionary<string, object>
				{
					{ "kind", (string)log["winner"] == "user" ? KIND_QUEST_SUCCESS : KIND_QUEST_FAIL },
					{ "fight_log_id", log["id"] },
					{ "quest_name", quest["quest_name"] },
					{ "location", quest["location"] }
				};
				account.Events.Add(done);
			}
		}

		/// <summary>
		/// Experience won; a level is reached at LevelExperience(level + 1), and it refills life.
		/// </summary>
		private static void FightExperience(Character hero, int experience)
		{
			hero.Experience += experience;
			while (hero.Experience >= LevelExperience(hero.Level + 1))
			{
				hero.Level++;
				hero.Life = hero.MaxLife;
			}
		}

		#region Arena

		/// <summary>
		/// v1/fight/find/: type (strong, equal, weak, random, zombie, name with name, id with name) finds an
		/// opponent: state (its strength against the seeker: weak, equal, strong), opponent.user (its user table),
		/// opponent_items.user_items, karma_cost (OpponentInfoAction). A search by strength or name costs a gold
		/// piece, a zombie its shrooms, so the player goes with it (WithPlayer), also with GLOBAL_CANT_FIND_OPPONENT when
		/// none is found.
		/// </summary>
		private Dictionary<string, object> FightFind(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			string type = request.Get("type") ?? "random";
			string name = (request.Get("name") ?? string.Empty).Trim();
			if (type == "zombie")
			{
				if (hero.Money2 < ZOMBIE_SHROOMS)
				{
					return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
				}
				hero.Money2 -= ZOMBIE_SHROOMS;
				hero.FoundOpponent = 0;
				hero.FoundZombie = ZombieTable(hero);
				return WithPlayer(request.Account, OpponentAnswer(hero, hero.FoundZombie, new List<Dictionary<string, object>>(), hero.Level));
			}
			if (type != "random")
			{
				if (hero.Money1 < SEARCH_GOLD)
				{
					return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY1);
				}
				hero.Money1 -= SEARCH_GOLD;
			}
			Account found;
			if (type == "name" || type == "id")
			{
				found = m_State.FindHeroByName(name, request.Account);
			}
			else
			{
				int min = hero.Level - 1;
				int max = hero.Level + 1;
				if (type == "weak")
				{
					max = hero.Level - 1;
				}
				else if (type == "strong")
				{
					min = hero.Level + 1;
				}
				else if (type == "equal")
				{
					min = max = hero.Level;
				}
				found = m_State.FindOpponent(request.Account, Math.Max(1, min), Math.Max(1, max), m_State.Random);
				if (found == null && max >= 1)
				{
					found = NewResident(m_State.Random.Next(Math.Max(1, min), Math.Max(1, max) + 1));
				}
			}
			if (found == null)
			{
				hero.FoundOpponent = 0;
				hero.FoundZombie = null;
				return WithPlayer(request.Account, Error(FightError.GLOBAL_CANT_FIND_OPPONENT));
			}
			hero.FoundOpponent = found.Id;
			hero.FoundZombie = null;
			return WithPlayer(request.Account, OpponentAnswer(hero, OpponentTable(found.Hero, found.Id), found.Hero.Items, found.Hero.Level));
		}

		private static Dictionary<string, object> OpponentAnswer(Character hero, Dictionary<string, object> table, List<Dictionary<string, object>> items, int level)
		{
			List<object> userItems = new List<object>();
			foreach (Dictionary<string, object> item in items)
			{
				userItems.Add(new Dictionary<string, object> { { "user_item", item } });
			}
			string state = level < hero.Level ? "weak" : level > hero.Level ? "strong" : "equal";
			Dictionary<string, object> vars = new Dictionary<string, object>
			{
				{ "state", state },
				{ "opponent", new Dictionary<string, object> { { "user", table } } },
				{ "opponent_items", new Dictionary<string, object> { { "user_items", userItems } } },
				{ "is_friend", false },
				{ "karma_cost", Math.Max(1, level) }
			};
			return Vars(vars);
		}

		/// <summary>
		/// What another player sees of a hero: its looks, level, skills and life (no login keys).
		/// </summary>
		private static Dictionary<string, object> OpponentTable(Character other, int id)
		{
			return new Dictionary<string, object>
			{
				{ "id", id },
				{ "name", other.Name },
				{ "race", other.Race },
				{ "gender", other.Gender },
				{ "head", other.Head },
				{ "body", other.Body },
				{ "level", other.Level },
				{ "attack", other.Attack },
				{ "defence", other.Defence },
				{ "agility", other.Agility },
				{ "health", other.Health },
				{ "luck", other.Luck },
				{ "life", other.Life },
				{ "max_life", other.MaxLife },
				{ "is_online", false }
			};
		}

		/// <summary>
		/// A zombie of the hero's level, made for one search.
		/// </summary>
		private Dictionary<string, object> ZombieTable(Character hero)
		{
			int level = hero.Level;
			int life = 60 + 10 * level;
			return new Dictionary<string, object>
			{
				{ "id", 0 },
				{ "name", "Zombie" },
				{ "race", RACE_ZOMBIE },
				{ "gender", "m" },
				{ "level", level },
				{ "attack", 3 + level + m_State.Random.Next(3) },
				{ "defence", 3 + level + m_State.Random.Next(3) },
				{ "agility", 2 + level },
				{ "health", 4 + level },
				{ "luck", 2 + level },
				{ "life", life },
				{ "max_life", life }
			};
		}

		/// <summary>
		/// A resident hero of the level: the stand-in's arena has some opponents of its own.
		/// </summary>
		private Account NewResident(int level)
		{
			Account account = m_State.CreateAccount();
			Character resident = account.Hero;
			int race = 1 + m_State.Random.Next(3);
			resident.Created = true;
			resident.Resident = true;
			resident.Name = m_ResidentNames[m_State.Random.Next(m_ResidentNames.Length)] + account.Id.ToString(CultureInfo.InvariantCulture);
			resident.Race = race;
			resident.Gender = m_State.Random.Next(2) == 0 ? "m" : "f";
			resident.Level = level;
			resident.Experience = LevelExperience(level);
			resident.Attack = m_RaceSkills[race][0] + level - 1;
			resident.Defence = m_RaceSkills[race][1] + level - 1;
			resident.Agility = m_RaceSkills[race][2] + level - 1;
			resident.Health = m_RaceSkills[race][3] + level - 1;
			resident.Luck = m_RaceSkills[race][4] + level - 1;
			resident.MaxLife = 100 + 10 * (level - 1);
			resident.Life = resident.MaxLife;
			resident.Money1 = 50 * level;
			return account;
		}

		/// <summary>
		/// v1/fight/attack/: fights the opponent of the last search (id); answered with fight_log and the user table
		/// (WithUser). The hero needs fights, life and no cooldown.
		/// </summary>
		private Dictionary<string, object> FightAttack(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int id;
			int.TryParse(request.Get("id"), out id);
			Account opponent = id == hero.FoundOpponent ? m_State.FindById(id) : null;
			if (opponent == null || opponent == request.Account || !opponent.Hero.Created)
			{
				return Error(FightError.GLOBAL_CANT_FIND_OPPONENT);
			}
			error = CanFight(hero);
			if (error != null)
			{
				return error;
			}
			if (opponent.Hero.Life * 100 < opponent.Hero.MaxLife * 3 || opponent.Hero.GuardHours != 0)
			{
				return Error(FightError.FIGHT_OPPONENT_IN_ACTIVITY);
			}
			Dictionary<string, object> log = Fight(request.Account, OpponentTable(opponent.Hero, opponent.Id), opponent.Hero, false);
			hero.FoundOpponent = 0;
			return WithUser(request.Account, new Dictionary<string, object> { { "fight_log", log } });
		}

		/// <summary>
		/// v1/fight/attack_zombie/: fights the zombie of the last search.
		/// </summary>
		private Dictionary<string, object> FightAttackZombie(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.FoundZombie == null)
			{
				return Error(FightError.GLOBAL_CANT_FIND_OPPONENT);
			}
			error = CanFight(hero);
			if (error != null)
			{
				return error;
			}
			Dictionary<string, object> log = Fight(request.Account, hero.FoundZombie, null, true);
			hero.FoundZombie = null;
			return WithUser(request.Account, new Dictionary<string, object> { { "fight_log", log } });
		}

		/// <summary>
		/// An answer and the user table it changed, in the array form of vars (each item read on its own), since
		/// beside current_user the client would not read the answer's key: [answer, {"user": table}].
		/// </summary>
		private static Dictionary<string, object> WithUser(Account account, Dictionary<string, object> answer)
		{
			return Vars(new List<object> { answer, new Dictionary<string, object> { { "user", UserTable(account) } } });
		}

		private static Dictionary<string, object> CanFight(Character hero)
		{
			if (hero.Fights <= 0)
			{
				return Error(FightError.FIGHT_CANT_FIGHT_NO_FIGHTS);
			}
			if (hero.FightEnd > Now())
			{
				return Error(FightError.ACTIVITY_IN_FIGHT_ACTIVITY);
			}
			if (hero.Life * 100 < hero.MaxLife * 3)
			{
				return Error(FightError.FIGHT_NOT_ENOUGH_HEALTH);
			}
			return null;
		}

		/// <summary>
		/// One fight, up to FIGHT_ROUNDS rounds of a hit each way, drawn from both sides' skills: agility dodges,
		/// defence blocks (a third of the damage), luck makes a critical (double), attack against defence is the
		/// damage; at no life the fighter is knocked out. The winner takes gold (the loser's treasury keeps the
		/// rest) and experience; both keep their wounds; the fight costs a fight and starts the cooldown. The
		/// log is kept for v1/fight/get_log/ and has the shape AttackResultParser reads.
		/// </summary>
		private Dictionary<string, object> Fight(Account account, Dictionary<string, object> opponentTable, Character opponentHero, bool zombie)
		{
			Character hero = account.Hero;
			int[] mine = { hero.Attack, hero.Defence, hero.Agility, hero.Luck };
			int[] theirs =
			{
				Convert.ToInt32(opponentTable["attack"]), Convert.ToInt32(opponentTable["defence"]),
				Convert.ToInt32(opponentTable["agility"]), Convert.ToInt32(opponentTable["luck"])
			};
			int heroLife = hero.Life;
			int opponentLife = Convert.ToInt32(opponentTable["life"]);
			int heroDamage;
			int opponentDamage;
			List<object> rounds = FightRounds(mine, theirs, ref heroLife, ref opponentLife, out heroDamage, out opponentDamage);
			string winner = FightWinner(heroLife, opponentLife, heroDamage, opponentDamage);
			// The log shows the hero as he went into the fight (the battle's life bar starts from it).
			Dictionary<string, object> user = UserTable(account);

			int level = Convert.ToInt32(opponentTable["level"]);
			int gold = 0;
			int experience = 0;
			if (winner == "user")
			{
				int stake = opponentHero != null ? opponentHero.Money1 / 10 : 5 * level;
				gold = Math.Max(1, Math.Min(stake, 10 * level + 10));
				experience = 2 + Math.Max(0, level - hero.Level + 1);
				hero.Money1 += gold;
				if (opponentHero != null)
				{
					opponentHero.Money1 = Math.Max(0, opponentHero.Money1 - gold);
				}
				FightExperience(hero, experience);
			}
			else if (winner == "opponent")
			{
				gold = -Math.Min(hero.Money1 / 10, 10 * hero.Level + 10);
				hero.Money1 += gold;
				if (opponentHero != null)
				{
					opponentHero.Money1 -= gold;
				}
			}
			hero.Life = Math.Max(0, heroLife);
			if (opponentHero != null && !opponentHero.Resident)
			{
				opponentHero.Life = Math.Max(0, opponentLife);
			}
			hero.Fights--;
			hero.FightLength = FIGHT_COOLDOWN;
			hero.FightEnd = Now() + FIGHT_COOLDOWN;

			Dictionary<string, object> log = new Dictionary<string, object>
			{
				{ "id", m_State.FightLogs.Count + 1 },
				{ "user", user },
				{ "opponent", zombie ? new Dictionary<string, object> { { "zombie", opponentTable } } : opponentTable },
				{ "winner", winner },
				{ "won_money", gold },
				{ "won_experience", experience },
				{ "user_damage", heroDamage },
				{ "opponent_damage", opponentDamage },
				{ "log", rounds }
			};
			if (winner == "opponent")
			{
				log.Add("save_money1", hero.Money1);
				log.Add("save_money2", hero.Money2);
			}
			Dictionary<string, object> stored = new Dictionary<string, object>(log);
			stored["user"] = new Dictionary<string, object> { { "user", user } };
			stored["opponent"] = new Dictionary<string, object> { { zombie ? "zombie" : "user", opponentTable } };
			m_State.FightLogs.Add(m_State.FightLogs.Count + 1, stored);
			return log;
		}

		/// <summary>
		/// Up to FIGHT_ROUNDS rounds of a hit each way until one side has no life left; the rounds as the log's
		/// "log" lists them.
		/// </summary>
		private List<object> FightRounds(int[] mine, int[] theirs, ref int heroLife, ref int opponentLife, out int heroDamage, out int opponentDamage)
		{
			heroDamage = 0;
			opponentDamage = 0;
			List<object> rounds = new List<object>();
			for (int round = 0; round < FIGHT_ROUNDS && heroLife > 0 && opponentLife > 0; round++)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				opponentDamage += Hit(mine, theirs, ref opponentLife, "user", "opponent", entry, "user_hit");
				if (opponentLife > 0)
				{
					heroDamage += Hit(theirs, mine, ref heroLife, "opponent", "user", entry, "opponent_hit");
				}
				rounds.Add(entry);
			}
			return rounds;
		}

		/// <summary>
		/// The side left standing wins; when both stand, the one that dealt more damage.
		/// </summary>
		private static string FightWinner(int heroLife, int opponentLife, int heroDamage, int opponentDamage)
		{
			if (opponentLife <= 0 || (heroLife > 0 && opponentDamage > heroDamage))
			{
				return "user";
			}
			if (heroLife <= 0 || heroDamage > opponentDamage)
			{
				return "opponent";
			}
			return "draw";
		}

		/// <summary>
		/// One hit of the attacker (skills attack, defence, agility, luck) on the defender, put in the round
		/// under key as [{attacker: action, defender: action, damage}]; the actions are the client's codes:
		/// 0 attack, 1 critical, 2 block, 3 dodge, 4 hurt, 5 knockout. Returns the damage.
		/// </summary>
		private int Hit(int[] attacker, int[] defender, ref int defenderLife, string attackerKey, string defenderKey, Dictionary<string, object> round, string key)
		{
			Random random = m_State.Random;
			string attack = "0";
			string defence;
			int damage = 0;
			if (random.Next(100) < Math.Clamp(5 + 3 * (defender[2] - attacker[2]), 5, 40))
			{
				defence = "3";
			}
			else
			{
				damage = Math.Max(1, 2 * attacker[0] + random.Next(attacker[0] + 1) - defender[1]);
				if (random.Next(100) < Math.Clamp(5 + 2 * attacker[3], 5, 40))
				{
					attack = "1";
					damage *= 2;
				}
				if (random.Next(100) < Math.Clamp(5 + 2 * (defender[1] - attacker[0]), 5, 30))
				{
					defence = "2";
					damage = Math.Max(1, damage / 3);
				}
				else
				{
					defence = "4";
				}
				defenderLife -= damage;
				if (defenderLife <= 0)
				{
					defence = "5";
				}
			}
			round.Add(key, new List<object>
			{
				new Dictionary<string, object> { { attackerKey, attack }, { defenderKey, defence }, { "damage", damage } }
			});
			return damage;
		}

		/// <summary>
		/// v1/fight/get_log/: a fight fought, by id.
		/// </summary>
		private Dictionary<string, object> FightGetLog(Request request)
		{
			Dictionary<string, object> log;
			int id;
			if (!int.TryParse(request.Get("id"), out id) || !m_State.FightLogs.TryGetValue(id, out log))
			{
				return Error(FightError.FIGHT_LOG_IS_NOT_FOUND);
			}
			return Vars(new Dictionary<string, object> { { "fight_log", log } });
		}

		/// <summary>
		/// fight/eat_shroom/: a shroom ends the fight cooldown; answered with the user table.
		/// </summary>
		private Dictionary<string, object> FightEatShroom(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.FightEnd > Now())
			{
				if (hero.Money2 < EAT_SHROOM_PRICE)
				{
					return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
				}
				hero.Money2 -= EAT_SHROOM_PRICE;
				hero.FightEnd = 0;
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// fight/restore_fights/: refills the fights for shrooms; answered with the user table.
		/// </summary>
		private Dictionary<string, object> FightRestoreFights(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Money2 < RESTORE_FIGHTS_PRICE)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= RESTORE_FIGHTS_PRICE;
			hero.Fights = hero.MaxFights;
			return CurrentUser(request.Account);
		}

		#endregion

		#region Oracle

		/// <summary>
		/// fight/forecast/: for its shrooms, the hero's chance (in percent) to beat opponent id, from both sides'
		/// skills: forecast_result.chance_to_win (ChanceEventAction), with the user table.
		/// </summary>
		private Dictionary<string, object> FightForecast(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int id;
			int.TryParse(request.Get("id"), out id);
			Account opponent = m_State.FindById(id);
			if (opponent == null || opponent == request.Account)
			{
				return Error(FightError.FIGHT_OPPONENT_IN_ACTIVITY);
			}
			if (hero.Fights <= 0)
			{
				return Error(FightError.FIGHT_CANT_FIGHT_NO_FIGHTS);
			}
			if (hero.Money2 < FORECAST_PRICE)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= FORECAST_PRICE;
			Character other = opponent.Hero;
			int mine = 2 * hero.Attack + hero.Defence + hero.Agility + hero.Luck + hero.Life / 10;
			int theirs = 2 * other.Attack + other.Defence + other.Agility + other.Luck + other.Life / 10;
			int chance = Math.Clamp(100 * mine / Math.Max(1, mine + theirs), 1, 99);
			// forecast_result is read before current_user, which carries the shrooms paid.
			Dictionary<string, object> answer = CurrentUser(request.Account);
			((Dictionary<string, object>)answer["vars"]).Add("forecast_result", new Dictionary<string, object> { { "chance_to_win", chance } });
			return answer;
		}

		#endregion

		#region Guard duty

		/// <summary>
		/// The hours of guard duty taken today (they renew each day).
		/// </summary>
		private static int GuardHoursToday(Character hero)
		{
			int day = Now() / 86400;
			if (hero.GuardDay != day)
			{
				hero.GuardDay = day;
				hero.GuardHoursToday = 0;
			}
			return hero.GuardHoursToday;
		}

		/// <summary>
		/// guard/index/: guard_index, read by GuardHandler from its top level: extra_hour_price and price mark the
		/// shroom price of an hour beyond the day's (money2), guard_time_worked and worked_full_hours the hours
		/// taken today, guard_max_time the hours a day, guard_time_left those still free.
		/// </summary>
		private Dictionary<string, object> GuardIndex(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int used = GuardHoursToday(request.Account.Hero);
			Dictionary<string, object> index = new Dictionary<string, object>
			{
				{ "extra_hour_price", GUARD_EXTRA_HOUR_PRICE },
				{ "price", new Dictionary<string, object> { { "money2", GUARD_EXTRA_HOUR_PRICE } } },
				{ "money2", GUARD_EXTRA_HOUR_PRICE },
				{ "guard_time_worked", used },
				{ "worked_full_hours", used },
				{ "guard_max_time", GUARD_MAX_HOURS },
				{ "guard_time_left", GUARD_MAX_HOURS - used }
			};
			return Vars(new Dictionary<string, object> { { "guard_index", index } });
		}

		/// <summary>
		/// v1/guard/start/: a shift of hours (1..8) within the day's free hours; beyond them the answer is
		/// GUARD_USE_TIME_MORE_THAN_AVAILABLE with guard_max_time, time_left and guard_resume_price (the shrooms
		/// for the hours beyond), which the client offers to pay (guard/resume_guarding/).
		/// </summary>
		private Dictionary<string, object> GuardStart(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int hours = IntField(request, "hours");
			error = CanGuard(hero, hours);
			if (error != null)
			{
				return error;
			}
			int left = GUARD_MAX_HOURS - GuardHoursToday(hero);
			if (hours > left)
			{
				Dictionary<string, object> vars = new Dictionary<string, object>
				{
					{ "errorID", FightError.GUARD_USE_TIME_MORE_THAN_AVAILABLE },
					{ "guard_max_time", GUARD_MAX_HOURS },
					{ "time_left", left },
					{ "guard_resume_price", Price("money2", GUARD_EXTRA_HOUR_PRICE * (hours - left)) }
				};
				return Vars(vars);
			}
			StartGuard(hero, hours);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// guard/resume_guarding/: the shift of hours, the hours beyond the day's paid in shrooms.
		/// </summary>
		private Dictionary<string, object> GuardResume(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int hours = IntField(request, "hours");
			error = CanGuard(hero, hours);
			if (error != null)
			{
				return error;
			}
			int price = GUARD_EXTRA_HOUR_PRICE * Math.Max(0, hours - (GUARD_MAX_HOURS - GuardHoursToday(hero)));
			if (hero.Money2 < price)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= price;
			StartGuard(hero, hours);
			return CurrentUser(request.Account);
		}

		private static Dictionary<string, object> CanGuard(Character hero, int hours)
		{
			if (hero.GuardHours != 0)
			{
				return Error(FightError.ACTIVITY_IN_GUARD_ACTIVITY);
			}
			if (hero.CaveRun != 0)
			{
				return Error(FightError.GLOBAL_IN_ACTIVITY);
			}
			if (hours < 1 || hours > GUARD_MAX_HOURS)
			{
				return Error(FightError.ACTIVITY_GUARD_CANT_GO_GUARD_LESS_THAN_ONE_HOUR);
			}
			return null;
		}

		private static void StartGuard(Character hero, int hours)
		{
			GuardHoursToday(hero);
			hero.GuardHoursToday = Math.Min(GUARD_MAX_HOURS, hero.GuardHoursToday + hours);
			hero.GuardHours = hours;
			hero.GuardLength = hours * 3600;
			hero.GuardEnd = Now() + hero.GuardLength;
		}

		/// <summary>
		/// guard/cancel/: ends the shift without its pay; answered with the user table (the guard timer at 0).
		/// </summary>
		private Dictionary<string, object> GuardCancel(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.Hero.GuardHours = 0;
			return CurrentUser(request.Account);
		}

		#endregion

		#region Tavern and quests

		/// <summary>
		/// tavern/bartender/: the drinks, bartender: [{name, energy (percent of the energy a hero holds), money2}]
		/// (ListEventAction; the client's choice is the drink's place in the list).
		/// </summary>
		private Dictionary<string, object> TavernBartender(Request request)
		{
			List<object> drinks = new List<object>();
			foreach (object[] drink in m_Drinks)
			{
				drinks.Add(new Dictionary<string, object> { { "name", drink[0] }, { "energy", drink[1] }, { "money2", drink[2] } });
			}
			return Vars(new Dictionary<string, object> { { "bartender", drinks } });
		}

		/// <summary>
		/// tavern/buy/: drink id (its place in the list) for its shrooms; it gives back its share of energy, up to
		/// the most a hero holds. Answered with the user table.
		/// </summary>
		private Dictionary<string, object> TavernBuy(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int id = IntField(request, "id");
			if (id < 0 || id >= m_Drinks.Length)
			{
				return Error(ServerError.INVALID_PARAMETRS_FOR_LOGIN);
			}
			if (hero.Energy >= MAX_ENERGY)
			{
				return Error(FightError.ACTIVITY_BARTENDER_HAVE_MAX_ENERGY);
			}
			int price = (int)m_Drinks[id][2];
			if (hero.Money2 < price)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= price;
			hero.Energy = Math.Min(MAX_ENERGY, hero.Energy + MAX_ENERGY * (int)m_Drinks[id][1] / 100);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// A quest of the list as QuestUtils.ParseQuest reads it: quest_name, quest_description, quest_duration
		/// (minutes), energy_cost, location, skip_price (shrooms for the whole quest), the awards, and its mini-game
		/// (minigame, minigames on the selector's slots, minigame_rewards with the minigame_reward it offers; for hidden
		/// objects their pack, the objects to find as minigame_grid and the seconds to find them in).
		/// </summary>
		private Dictionary<string, object> TavernQuest(Character hero, int index)
		{
			object[] q = m_Quests[index];
			int level = hero.Level;
			Dictionary<string, object> rewards = new Dictionary<string, object>
			{
				{ "gold", new Dictionary<string, object> { { "gold_percent", 50 } } },
				{ "time", new Dictionary<string, object> { { "quest_acceleration_percent", 50 } } },
				{ "shrooms", new Dictionary<string, object> { { "money2", 1 } } }
			};
			string[] rewardKeys = { "gold", "time", "shrooms" };
			return new Dictionary<string, object>
			{
				{ "id", index },
				{ "quest_name", q[0] },
				{ "quest_description", q[1] },
				{ "quest_duration", q[2] },
				{ "energy_cost", q[3] },
				{ "location", q[4] },
				{ "skip_price", 2 + index },
				{ "award_gold", (int)q[6] + 5 * (level - 1) },
				{ "award_experience", (int)q[7] + level - 1 },
				{ "award_shrooms", q[8] },
				{ "minigame", q[9] },
				{ "minigames", new List<object>(m_MiniGames) },
				{ "minigame_rewards", rewards },
				{ "minigame_reward", rewardKeys[index % rewardKeys.Length] },
				{ "minigame_pack", HO_PACK },
				{ "minigame_grid", (string)q[9] == "hidden_object" ? HiddenObjectTargets(level) : PuzzleGrid(hero, index) },
				{ "minigame_duration", (string)q[9] == "hidden_object" ? HO_SECONDS : 0 }
			};
		}

		/// <summary>
		/// The objects to find (minigame_grid: their ids, comma-separated): all of the pack but one, which one left out
		/// going by the hero's level.
		/// </summary>
		private static string HiddenObjectTargets(int level)
		{
			List<string> ids = new List<string>();
			for (int i = 0; i < m_HiddenObjects.Length; i++)
			{
				if (i != level % m_HiddenObjects.Length)
				{
					ids.Add(m_HiddenObjects[i][0].ToString(CultureInfo.InvariantCulture));
				}
			}
			return string.Join(",", ids);
		}

		/// <summary>
		/// The quest's puzzle as GUIQusetGameBase.GetPuzzleArray reads it (minigame_grid: rows joined by ';', a row's
		/// piece numbers by ','; a piece's number is its place, counted from 1 along the rows, in the solved picture):
		/// the swap puzzle's 5 x 4 pieces in a random order, the fifteen puzzle's 4 x 4 with the gap (0) moved at
		/// random from the solved picture, so that it can be solved. Empty for a quest without a puzzle.
		/// </summary>
		private string PuzzleGrid(Character hero, int index)
		{
			string game = (string)m_Quests[index][9];
			string grid;
			if ((game == "puzzle_swap" || game == "puzzle_shuffle") && !hero.PuzzleGrids.TryGetValue(index, out grid))
			{
				int width = game == "puzzle_swap" ? 5 : 4;
				int[] cells = new int[width * 4];
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i] = game == "puzzle_shuffle" && i == cells.Length - 1 ? 0 : i + 1;
				}
				while (IsSolved(cells, game))
				{
					if (game == "puzzle_swap")
					{
						m_State.Random.Shuffle(cells);
						continue;
					}
					string moves = string.Empty;
					for (int i = 0; i < 200; i++)
					{
						moves += "udlr"[m_State.Random.Next(4)];
					}
					MoveGap(cells, width, moves);
				}
				string[] rows = new string[4];
				for (int r = 0; r < rows.Length; r++)
				{
					rows[r] = string.Join(",", new ArraySegment<int>(cells, r * width, width));
				}
				hero.PuzzleGrids[index] = string.Join(";", rows);
			}
			return hero.PuzzleGrids.TryGetValue(index, out grid) ? grid : string.Empty;
		}

		/// <summary>
		/// The fifteen puzzle's moves as the client writes them, a letter for each piece moved, the way the gap goes
		/// (u, d, l, r); a letter that would take the gap off the board is not followed. False when one is.
		/// </summary>
		private static bool MoveGap(int[] cells, int width, string moves)
		{
			bool all = true;
			int gap = Array.IndexOf(cells, 0);
			foreach (char move in moves)
			{
				int next = move == 'u' ? gap - width : move == 'd' ? gap + width
					: move == 'l' && gap % width > 0 ? gap - 1 : move == 'r' && gap % width < width - 1 ? gap + 1 : -1;
				if (next < 0 || next >= cells.Length)
				{
					all = false;
					continue;
				}
				cells[gap] = cells[next];
				cells[next] = 0;
				gap = next;
			}
			return all;
		}

		/// <summary>
		/// Every piece in its place (the fifteen puzzle's gap last).
		/// </summary>
		private static bool IsSolved(int[] cells, string game)
		{
			for (int i = 0; i < cells.Length; i++)
			{
				if (cells[i] != (game == "puzzle_shuffle" && i == cells.Length - 1 ? 0 : i + 1))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Whether the moves, replayed on the layout, solve the puzzle: the swap puzzle's "x1,y1:x2,y2" (';'-separated)
		/// swap two places, the fifteen puzzle's letters move its gap (MoveGap).
		/// </summary>
		private static bool PuzzleSolved(string game, string grid, string moves)
		{
			if (grid.Length == 0)
			{
				return false;
			}
			int width = grid.Split(';')[0].Split(',').Length;
			int[] cells = Array.ConvertAll(grid.Replace(';', ',').Split(','), int.Parse);
			if (game == "puzzle_shuffle")
			{
				return MoveGap(cells, width, moves) && IsSolved(cells, game);
			}
			int height = cells.Length / width;
			foreach (string move in moves.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int[] xy = Array.ConvertAll(move.Split(':', ','), part => int.TryParse(part, out int n) ? n : -1);
				if (xy.Length != 4 || Array.Exists(xy, n => n < 0) || xy[0] >= width || xy[2] >= width || xy[1] >= height || xy[3] >= height)
				{
					return false;
				}
				int a = xy[1] * width + xy[0];
				int b = xy[3] * width + xy[2];
				(cells[a], cells[b]) = (cells[b], cells[a]);
			}
			return IsSolved(cells, game);
		}

		/// <summary>
		/// Whether the taps (moves: "x,y" points of the picture, ';'-separated) hit every object of the targets.
		/// </summary>
		private static bool HiddenObjectsFound(string targets, string moves)
		{
			List<float[]> taps = new List<float[]>();
			foreach (string move in moves.Split(';'))
			{
				string[] xy = move.Split(',');
				float x;
				float y;
				if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{
					taps.Add(new[] { x, y });
				}
			}
			foreach (int[] o in m_HiddenObjects)
			{
				if (Array.IndexOf(targets.Split(','), o[0].ToString(CultureInfo.InvariantCulture)) >= 0
					&& !taps.Exists(t => t[0] >= o[1] && t[0] <= o[1] + o[3] && t[1] >= o[2] && t[1] <= o[2] + o[4]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// tavern/list/: the quests the stranger offers, quests: [...] (TableEventAction).
		/// </summary>
		private Dictionary<string, object> TavernList(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<object> quests = new List<object>();
			for (int i = 0; i < m_Quests.Length; i++)
			{
				quests.Add(TavernQuest(request.Account.Hero, i));
			}
			return Vars(new Dictionary<string, object> { { "quests", quests } });
		}

		/// <summary>
		/// tavern/start_quest/: quest id (its place in the list) for its energy; the quest timer runs for its
		/// length, then the quest ends in the boss fight (SettleFight). Answered with the user table.
		/// </summary>
		private Dictionary<string, object> TavernStartQuest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int id = IntField(request, "id");
			if (id < 0 || id >= m_Quests.Length)
			{
				return Error(ServerError.INVALID_PARAMETRS_FOR_LOGIN);
			}
			if (hero.Quest != 0)
			{
				return Error(FightError.ACTIVITY_QUEST_ALREADY_QUEST);
			}
			if (hero.GuardHours != 0 || hero.CaveRun != 0)
			{
				return Error(FightError.GLOBAL_IN_ACTIVITY);
			}
			int energy = (int)m_Quests[id][3];
			if (hero.Energy < energy)
			{
				return Error(FightError.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY);
			}
			if (hero.Life * 100 < hero.MaxLife * 3)
			{
				return Error(FightError.ACTIVITY_QUEST_NOT_ENOUGH_HEALTH);
			}
			hero.Energy -= energy;
			hero.Quest = id + 1;
			hero.QuestLength = (int)m_Quests[id][2] * 60;
			hero.QuestEnd = Now() + hero.QuestLength;
			hero.QuestBonus = null;
			hero.QuestBonusValue = 0;
			hero.QuestMiniGamePlayed = false;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// tavern/current_quest/: the quest under way, current_quest (QuestInfo(table): id, money1, experience,
		/// money2, location).
		/// </summary>
		private Dictionary<string, object> TavernCurrentQuest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Quest == 0)
			{
				return Vars(new List<object>());
			}
			Dictionary<string, object> quest = TavernQuest(hero, hero.Quest - 1);
			Dictionary<string, object> current = new Dictionary<string, object>
			{
				{ "id", hero.Quest - 1 },
				{ "money1", quest["award_gold"] },
				{ "experience", quest["award_experience"] },
				{ "money2", quest["award_shrooms"] },
				{ "location", quest["location"] }
			};
			return Vars(new Dictionary<string, object> { { "current_quest", current } });
		}

		/// <summary>
		/// tavern/cancel_quest/: the quest stops (its energy is spent); answered with the user table.
		/// </summary>
		private Dictionary<string, object> TavernCancelQuest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.Hero.Quest = 0;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// tavern/skip_quest/: for shrooms in proportion to the time left (skip_price for the whole quest, at least
		/// one) the quest ends at once in its boss fight: fight_log and skip_fight_log_id, the log's id for
		/// v1/fight/get_log/ (FightResultAction).
		/// </summary>
		private Dictionary<string, object> TavernSkipQuest(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Quest == 0)
			{
				return Error(FightError.FIGHT_LOG_IS_NOT_FOUND);
			}
			int skipPrice = (int)TavernQuest(hero, hero.Quest - 1)["skip_price"];
			int price = Math.Max(1, (int)Math.Round((double)Math.Max(0, hero.QuestEnd - Now()) * skipPrice / Math.Max(1, hero.QuestLength)));
			if (hero.Money2 < price)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= price;
			Dictionary<string, object> log = QuestFight(request.Account);
			return WithUser(request.Account, new Dictionary<string, object> { { "fight_log", log }, { "skip_fight_log_id", log["id"] } });
		}

		/// <summary>
		/// The end of the quest under way: the hero fights its boss; a won fight pays the quest's awards (and the
		/// mini-game's reward). The log, in the form a quest's log is read (user.user, opponent.boss), is kept for
		/// v1/fight/get_log/.
		/// </summary>
		private Dictionary<string, object> QuestFight(Account account)
		{
			Character hero = account.Hero;
			int index = hero.Quest - 1;
			Dictionary<string, object> quest = TavernQuest(hero, index);
			hero.Quest = 0;
			hero.PuzzleGrids.Remove(index);
			int level = hero.Level;
			int boss = (int)m_Quests[index][5];
			int bossLife = 50 + 10 * level + 20 * index;
			Dictionary<string, object> bossTable = new Dictionary<string, object>
			{
				{ "id", 0 },
				{ "name", m_Quests[index][10] },
				{ "race", 5 },
				{ "body", boss },
				{ "gender", "m" },
				{ "level", level },
				{ "attack", 2 + level + index },
				{ "defence", 2 + level + index },
				{ "agility", 2 + level },
				{ "health", 3 + level },
				{ "luck", 2 + level },
				{ "life", bossLife },
				{ "max_life", bossLife }
			};
			int[] mine = { hero.Attack, hero.Defence, hero.Agility, hero.Luck };
			int[] theirs = { (int)bossTable["attack"], (int)bossTable["defence"], (int)bossTable["agility"], (int)bossTable["luck"] };
			int heroLife = hero.Life;
			int opponentLife = bossLife;
			int heroDamage;
			int opponentDamage;
			List<object> rounds = FightRounds(mine, theirs, ref heroLife, ref opponentLife, out heroDamage, out opponentDamage);
			string winner = FightWinner(heroLife, opponentLife, heroDamage, opponentDamage);
			// The log shows the hero as he went into the fight (the battle's life bar starts from it).
			Dictionary<string, object> user = UserTable(account);
			hero.Life = Math.Max(0, heroLife);
			int gold = 0;
			int shrooms = 0;
			int experience = 0;
			if (winner == "user")
			{
				gold = (int)quest["award_gold"];
				shrooms = (int)quest["award_shrooms"];
				experience = (int)quest["award_experience"];
				if (hero.QuestBonus == "gold_percent")
				{
					gold += gold * hero.QuestBonusValue / 100;
				}
				hero.Money1 += gold;
				hero.Money2 += shrooms;
				FightExperience(hero, experience);
			}
			int id = m_State.FightLogs.Count + 1;
			Dictionary<string, object> log = new Dictionary<string, object>
			{
				{ "id", id },
				{ "user", new Dictionary<string, object> { { "user", user } } },
				{ "opponent", new Dictionary<string, object> { { "boss", bossTable } } },
				{ "winner", winner },
				{ "won_money", gold },
				{ "won_money2", shrooms },
				{ "won_experience", experience },
				{ "user_damage", heroDamage },
				{ "opponent_damage", opponentDamage },
				{ "log", rounds }
			};
			m_State.FightLogs.Add(id, log);
			return log;
		}

		/// <summary>
		/// tavern/play_mini_game/: the moves of the quest's mini-game (the game was played through); the first
		/// result of a quest wins the mini-game's reward for it: gold_percent more gold, quest_acceleration_percent
		/// of the time left taken off, money2 shrooms at once. Hidden objects are won only when the taps hit every
		/// object to find, a puzzle only when its moves solve its layout (PuzzleSolved). minigame_result
		/// (BoolResultAction), with the player (WithPlayer).
		/// </summary>
		private Dictionary<string, object> TavernPlayMiniGame(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			string moves = request.Get("moves") ?? string.Empty;
			Dictionary<string, object> quest = hero.Quest == 0 ? null : TavernQuest(hero, hero.Quest - 1);
			bool won = quest != null && !hero.QuestMiniGamePlayed && moves.Trim().Length > 0
				&& ((string)quest["minigame"] == "hidden_object" ? HiddenObjectsFound((string)quest["minigame_grid"], moves)
					: PuzzleSolved((string)quest["minigame"], (string)quest["minigame_grid"], moves));
			if (won)
			{
				hero.QuestMiniGamePlayed = true;
				Dictionary<string, object> rewards = (Dictionary<string, object>)quest["minigame_rewards"];
				foreach (KeyValuePair<string, object> reward in (Dictionary<string, object>)rewards[(string)quest["minigame_reward"]])
				{
					hero.QuestBonus = reward.Key;
					hero.QuestBonusValue = (int)reward.Value;
				}
				if (hero.QuestBonus == "quest_acceleration_percent")
				{
					hero.QuestEnd -= Math.Max(0, hero.QuestEnd - Now()) * hero.QuestBonusValue / 100;
				}
				else if (hero.QuestBonus == "money2")
				{
					hero.Money2 += hero.QuestBonusValue;
				}
			}
			return WithPlayer(request.Account, Vars(new Dictionary<string, object> { { "minigame_result", won } }));
		}

		/// <summary>
		/// tavern/pay_for_ho_help/: the hidden objects' help (one object shown) for a shroom; answered with the user
		/// table.
		/// </summary>
		private Dictionary<string, object> TavernPayForHoHelp(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			if (hero.Money2 < HO_HELP_PRICE)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			hero.Money2 -= HO_HELP_PRICE;
			return CurrentUser(request.Account);
		}

		#endregion

		#region Slot machine

		private Dictionary<string, object> SlotJackpot()
		{
			return new Dictionary<string, object>
			{
				{ "money1", m_State.SlotJackpotGold },
				{ "money2", m_State.SlotJackpotShrooms },
				{ "min_bet_money1", SLOT_JACKPOT_BET_GOLD },
				{ "min_bet_money2", SLOT_JACKPOT_BET_SHROOMS }
			};
		}

		/// <summary>
		/// gambling/slot_machine_index/: slot_machine: the jackpots and the combinations' coefficients
		/// (TableTargetedAction).
		/// </summary>
		private Dictionary<string, object> SlotMachineIndex(Request request)
		{
			Dictionary<string, object> combinations = new Dictionary<string, object>();
			for (int i = 1; i < m_SlotCoefficients.Length; i++)
			{
				combinations.Add("comb_" + i.ToString("00", CultureInfo.InvariantCulture), m_SlotCoefficients[i]);
			}
			Dictionary<string, object> index = new Dictionary<string, object> { { "jackpot", SlotJackpot() }, { "combinations", combinations } };
			return Vars(new Dictionary<string, object> { { "slot_machine", index } });
		}

		/// <summary>
		/// The combination three reels show (0 for none): three of a kind, two artifacts, two shovels, one shovel.
		/// </summary>
		private static int SlotCombination(int[] reels)
		{
			if (reels[0] == reels[1] && reels[1] == reels[2])
			{
				return m_SlotTriples[reels[0]];
			}
			int artifacts = 0;
			int shovels = 0;
			foreach (int reel in reels)
			{
				artifacts += reel == SLOT_ARTIFACT ? 1 : 0;
				shovels += reel == SLOT_SHOVEL ? 1 : 0;
			}
			return artifacts == 2 ? 6 : shovels == 2 ? 10 : shovels == 1 ? 11 : 0;
		}

		/// <summary>
		/// gambling/start_slot_machine/: a spin for a token and the bet (money1 gold or money2 shrooms), which also
		/// goes to the jackpot: slot_machine_result: result (the three reels), combination and can_play_mini on a
		/// win, the jackpots. The win waits to be taken (gambling/slot_machine_finish/) or doubled.
		/// </summary>
		private Dictionary<string, object> SlotMachineStart(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			int gold = Math.Max(0, IntField(request, "money1"));
			int shrooms = Math.Max(0, IntField(request, "money2"));
			if (hero.Money4 < 1 || (gold == 0) == (shrooms == 0))
			{
				return Error(FightError.ACTIVITY_IN_SLOT_MACHINE_ACTIVITY);
			}
			if (hero.Money1 < gold)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money2 < shrooms)
			{
				return Error(FightError.GLOBAL_NOT_ENOUGH_MONEY2);
			}
			PaySlotWin(hero);
			hero.Money4--;
			hero.Money1 -= gold;
			hero.Money2 -= shrooms;
			m_State.SlotJackpotGold += gold / 10;
			m_State.SlotJackpotShrooms += shrooms / 10;
			int[] reels = { 1 + m_State.Random.Next(8), 1 + m_State.Random.Next(8), 1 + m_State.Random.Next(8) };
			int combination = SlotCombination(reels);
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "result", new List<object> { reels[0], reels[1], reels[2] } }
			};
			if (combination != 0)
			{
				int bet = gold + shrooms;
				hero.SlotWin = m_SlotCoefficients[combination] * bet;
				hero.SlotWinShrooms = shrooms > 0;
				if (combination == 1 && (shrooms > 0 ? shrooms >= SLOT_JACKPOT_BET_SHROOMS : gold >= SLOT_JACKPOT_BET_GOLD))
				{
					if (shrooms > 0)
					{
						hero.SlotWin += m_State.SlotJackpotShrooms;
						m_State.SlotJackpotShrooms = 20;
					}
					else
					{
						hero.SlotWin += m_State.SlotJackpotGold;
						m_State.SlotJackpotGold = 500;
					}
				}
				result.Add("combination", "comb_" + combination.ToString("00", CultureInfo.InvariantCulture));
				result.Add("can_play_mini", true);
			}
			result.Add("jackpot", SlotJackpot());
			return WithUser(request.Account, new Dictionary<string, object> { { "slot_machine_result", result } });
		}

		private static void PaySlotWin(Character hero)
		{
			if (hero.SlotWinShrooms)
			{
				hero.Money2 += hero.SlotWin;
			}
			else
			{
				hero.Money1 += hero.SlotWin;
			}
			hero.SlotWin = 0;
		}

		/// <summary>
		/// gambling/slot_machine_finish/: the win is taken; answered with the user table.
		/// </summary>
		private Dictionary<string, object> SlotMachineFinish(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			PaySlotWin(request.Account.Hero);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// gambling/slot_machine_mini_game/: double-or-nothing on the win not yet taken, a coin's toss:
		/// slot_machine_mini_game: {won}; won doubles the win, lost loses it.
		/// </summary>
		private Dictionary<string, object> SlotMachineMiniGame(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			bool won = hero.SlotWin > 0 && m_State.Random.Next(2) == 0;
			hero.SlotWin = won ? hero.SlotWin * 2 : 0;
			return Vars(new Dictionary<string, object> { { "slot_machine_mini_game", new Dictionary<string, object> { { "won", won } } } });
		}

		#endregion
	}
}
