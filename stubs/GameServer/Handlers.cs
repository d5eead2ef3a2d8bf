// Stand-in for the game's server: one handler per command path. Each answer is computed from the request's fields
// and the state in GameState, in the shape the client's readers take (ServerHandler.Vars2Table, Action.Create, the
// Action classes, CharacterInfo.ApplyTable and Item.FromJson): whole numbers are ints, flags are JSON booleans.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
	internal partial class Handlers
	{
		// Tutorial flags of the client's FlagSet (TutorialFlags in TrapbotController.cs).
		private const ulong TUTOR_CANCEL = 0x40000000;
		private const ulong NEW_SYSTEM = 0x80000000;
		// EScreenID values.
		private const int SCREEN_CRAFT_HERO = 10;
		private const int SCREEN_VILLAGE = 25;

		// Base skills of a new hero by race (1 human, 2 orc, 3 elf), also sent as init.races.
		private static readonly int[][] m_RaceSkills =
		{
			null,
			new int[] { 5, 5, 5, 5, 5 },
			new int[] { 7, 6, 3, 6, 3 },
			new int[] { 4, 4, 7, 4, 6 }
		};
		private static readonly string[] m_SkillNames = { "attack", "defence", "agility", "health", "luck" };

		private static readonly string[] m_MaleStarts = { "Bor", "Dar", "Gor", "Kal", "Mor", "Rag", "Tor", "Vul", "Zar", "Bran" };
		private static readonly string[] m_MaleEnds = { "ak", "an", "dor", "gar", "ik", "mir", "os", "rum", "tan", "var" };
		private static readonly string[] m_FemaleStarts = { "Ali", "Bel", "Ela", "Fia", "Ira", "Lia", "Mir", "Sel", "Vea", "Yra" };
		private static readonly string[] m_FemaleEnds = { "na", "ra", "ssa", "ya", "lia", "del", "wen", "ris", "tha", "ne" };

		private readonly GameState m_State;
		private readonly Dictionary<string, Func<Request, Dictionary<string, object>>> m_Table;

		internal Handlers(GameState state)
		{
			m_State = state;
			// Command path without its trailing slash -> handler. Later jobs add their commands here.
			m_Table = new Dictionary<string, Func<Request, Dictionary<string, object>>>
			{
				{ "config", Config },
				{ "sync_time", SyncTime },
				{ "get_last_bundle_version", LastBundleVersion },
				{ "init", Init },
				{ "player/generate_name", GenerateName },
				{ "player/check_name", CheckName },
				{ "player/set_skin", SetSkin },
				{ "player/set_tutorial_step", SetTutorialStep },
				{ "player/end_tutorial", EndTutorial },
				{ "player/prices", Prices },
				{ "mansion/index", Mansion },
				{ "player/mansion", Mansion },
				{ "v1/player/items", CurrentItems },
				{ "player/gifts", Gifts },
				{ "v2/shop/items", ShopItems },
				{ "blank", Blank },
				{ "player/logout", Logout },
				{ "log_client_error", LogClientError },
				{ "player/reset_password", ResetPassword },
				{ "player/set_locale", SetLocale }
			};
			// The commands of the other jobs are added by the Register* methods of this class's other files.
			foreach (System.Reflection.MethodInfo register in typeof(Handlers).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
			{
				if (register.Name.StartsWith("Register", StringComparison.Ordinal) && register.GetParameters().Length == 0)
				{
					register.Invoke(this, null);
				}
			}
		}

		internal Dictionary<string, object> Handle(Request request)
		{
			request.Account = m_State.GetSession(request.Hs);
			NoteScreen(request);
			SettleEconomy(request.Account);
			SettleTreasuries(request.Account);
			SettleBoosts(request.Account);
			SettleFight(request.Account);
			Func<Request, Dictionary<string, object>> handler;
			if (!m_Table.TryGetValue(request.Path.TrimEnd('/'), out handler))
			{
				Console.WriteLine("  unknown path '" + request.Path + "'");
				return Vars(new List<object>());
			}
			Dictionary<string, object> answer = handler(request);
			AddDragonArrived(request.Account, answer);
			AddLastEvents(request.Account, answer);
			return answer;
		}

		/// <summary>
		/// What befell the account since its last request (Account.Events) goes once, at the top level, as
		/// last_events: [{"event": {"kind": EKind, ...}}] (ParameterizedAction shows each).
		/// </summary>
		private static void AddLastEvents(Account account, Dictionary<string, object> answer)
		{
			if (account == null || account.Events.Count == 0 || answer.ContainsKey("last_events"))
			{
				return;
			}
			List<object> events = new List<object>();
			foreach (Dictionary<string, object> item in account.Events)
			{
				events.Add(new Dictionary<string, object> { { "event", item } });
			}
			account.Events.Clear();
			answer.Add("last_events", events);
		}

		#region Envelope

		internal static Dictionary<string, object> Vars(object vars)
		{
			return new Dictionary<string, object> { { "vars", vars } };
		}

		/// <summary>
		/// {"vars":{"errorID":code}}: the client's ErrorResponseAction hands the code to the packet's error handler.
		/// </summary>
		internal static Dictionary<string, object> Error(int code)
		{
			return Vars(new Dictionary<string, object> { { "errorID", code } });
		}

		private static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static Dictionary<string, object> CurrentUser(Account account)
		{
			Dictionary<string, object> currentUser = new Dictionary<string, object> { { "user", UserTable(account) } };
			return Vars(new Dictionary<string, object> { { "current_user", currentUser } });
		}

		/// <summary>
		/// The answer with the user table beside vars, at the top level (ServerHandler reads a current_user there
		/// on its own), for an answer whose own keys the client would not read beside a current_user in vars and
		/// that changed the player's money.
		/// </summary>
		private static Dictionary<string, object> WithPlayer(Account account, Dictionary<string, object> answer)
		{
			answer.Add("current_user", new Dictionary<string, object> { { "user", UserTable(account) } });
			return answer;
		}

		/// <summary>
		/// The user table as CharacterInfo.ApplyTable reads it (from vars: a missing auth_key, mail or
		/// encrypted_password removes that login from the client, so they are always sent when the account has them).
		/// </summary>
		private static Dictionary<string, object> UserTable(Account account)
		{
			Character hero = account.Hero;
			Dictionary<string, object> user = new Dictionary<string, object>
			{
				{ "id", account.Id },
				{ "name", hero.Name },
				{ "is_temp", !hero.Created },
				{ "in_tutorial", hero.InTutorial },
				{ "tutorial_step", hero.TutorialStep.ToString(CultureInfo.InvariantCulture) },
				{ "race", hero.Race },
				{ "gender", hero.Gender },
				{ "head", hero.Head },
				{ "body", hero.Body },
				{ "level", hero.Level },
				{ "experience", hero.Experience },
				{ "prev_level_experience", LevelExperience(hero.Level) },
				{ "next_level_experience", LevelExperience(hero.Level + 1) },
				{ "attack", hero.Attack },
				{ "defence", hero.Defence },
				{ "agility", hero.Agility },
				{ "health", hero.Health },
				{ "luck", hero.Luck },
				{ "money1", hero.Money1 },
				{ "money2", hero.Money2 },
				{ "money3", hero.Money3 },
				{ "money4", hero.Money4 },
				{ "energy", hero.Energy },
				{ "life", hero.Life },
				{ "max_life", hero.MaxLife },
				{ "fights", hero.Fights },
				{ "max_fights", hero.MaxFights },
				{ "screen_id", hero.ScreenId },
				{ "locale", hero.Locale }
			};
			foreach (KeyValuePair<string, int> building in hero.Buildings)
			{
				user.Add(building.Key + "_level", building.Value);
			}
			AddEconomyKeys(account, user);
			AddSocialKeys(account, user);
			AddFightKeys(hero, user);
			AddGuildSettingsKeys(hero, user);
			if (account.AuthKey != null)
			{
				user.Add("auth_key", account.AuthKey);
			}
			AddLoginKeys(account, user);
			if (account.Mail != null)
			{
				user.Add("mail", account.Mail);
				user.Add("encrypted_password", account.PasswordHash);
			}
			// false would pop the client's "confirm your mail" notice; the stand-in sends no mail to confirm.
			if (account.MailConfirmed)
			{
				user.Add("is_mail_confirmed", true);
			}
			return user;
		}

		/// <summary>
		/// Experience at which a level starts: 0, 10, 30, 60, 100, ...
		/// </summary>
		private static int LevelExperience(int level)
		{
			return 5 * (level - 1) * level;
		}

		/// <summary>
		/// The session's account, or the NEED_TO_LOG_IN error when the request carries no known hs.
		/// </summary>
		private static bool NeedAccount(Request request, out Dictionary<string, object> error)
		{
			error = request.Account == null ? Error(ServerError.AUTHORIZATION_NEED_TO_LOG_IN) : null;
			return request.Account != null;
		}

		/// <summary>
		/// Every packet but a few carries sc_id, the screen the client is on; a created hero's screen_id follows it.
		/// </summary>
		private static void NoteScreen(Request request)
		{
			int screen;
			if (request.Account != null && request.Account.Hero.Created && int.TryParse(request.Get("sc_id"), out screen) && screen > 0)
			{
				request.Account.Hero.ScreenId = screen;
			}
		}

		private static int IntField(Request request, string key)
		{
			int value;
			return int.TryParse(request.Get(key), out value) ? value : 0;
		}

		#endregion

		#region Start

		/// <summary>
		/// config/: the settings GameSettings holds (SessionInitAction -> GameSettings.Init). The stand-in gates no
		/// feature by level and blocks no screen; languages are keyed by the client's SystemLanguageShort number.
		/// game_environment is "local", or the environment variable GAMESERVER_ENVIRONMENT (a tester's setting: "test" is
		/// the label under which the client lifts its screen restrictions, the guild among them).
		/// </summary>
		private Dictionary<string, object> Config(Request request)
		{
			Dictionary<string, object> languages = new Dictionary<string, object>
			{
				{ "10", new Dictionary<string, object> { { "locale", "English" }, { "position_in_list", 0 } } },
				{ "30", new Dictionary<string, object> { { "locale", "Русский" }, { "position_in_list", 1 } } }
			};
			Dictionary<string, object> config = new Dictionary<string, object>
			{
				{ "languages", languages },
				{ "default_language", "en" },
				{ "market_min_level", 1 },
				{ "dragon_min_level", 1 },
				{ "archer_min_level", 1 },
				{ "server_uid", "local" },
				{ "game_environment", Environment.GetEnvironmentVariable("GAMESERVER_ENVIRONMENT") ?? "local" },
				{ "use_close_tutor", false },
				{ "tango_platforms", new List<object>() },
				{ "blocked_screens", new List<object>() }
			};
			return Vars(new Dictionary<string, object> { { "config", config } });
		}

		/// <summary>
		/// sync_time/: the server time (Unix seconds) at the top level, read by TimeAction.
		/// </summary>
		private Dictionary<string, object> SyncTime(Request request)
		{
			return new Dictionary<string, object> { { "time", Now() } };
		}

		/// <summary>
		/// get_last_bundle_version/: what the start downloads (TutorialData.OnResourceDownload, ClearCacheAction):
		/// names, the archives ("version/file") under link, their size in bytes, and update_time, the last change
		/// of the locale files (a client whose cache has that time downloads nothing). list_bundles (the model key)
		/// lists no interface bundles. No locale files: no names.
		/// </summary>
		private Dictionary<string, object> LastBundleVersion(Request request)
		{
			string[] files = LocaleFiles();
			int updated = 0;
			foreach (string file in files)
			{
				updated = Math.Max(updated, (int)new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds());
			}
			Dictionary<string, object> vars = new Dictionary<string, object>
			{
				{ "list_bundles", new List<object>() },
				{ "update_time", updated },
				{ "link", request.BaseUrl + "res/" },
				{ "names", files.Length == 0 ? new List<object>() : new List<object> { BUNDLE_VERSION + "/" + LOCALES_PACK } },
				{ "size", files.Length == 0 ? 0 : LocalesPack().Length }
			};
			return Vars(vars);
		}

		/// <summary>
		/// init/: logs in (guest: makes the account, or finds it by auth_key; mail: registers on first use, then
		/// checks the password hash) and hands out the session id hs. Read by LoginResultAction; failures are the
		/// codes LoginHandler.OnInitDone handles (11016 drops the provider, 11014 the mail login).
		/// </summary>
		private Dictionary<string, object> Init(Request request)
		{
			string type = request.Get("type");
			Account account;
			if (type == "guest")
			{
				string authKey = request.Get("auth_key");
				if (string.IsNullOrEmpty(authKey))
				{
					account = NewAccount();
					account.AuthKey = m_State.NewToken();
				}
				else
				{
					account = m_State.FindByAuthKey(authKey);
					if (account == null)
					{
						return Error(ServerError.AUTHORIZATION_USER_NOT_EXISTS);
					}
				}
			}
			else if (type == "mail")
			{
				string mail = (request.Get("mail") ?? string.Empty).Trim();
				string password = request.Get("password") ?? string.Empty;
				if (mail.Length == 0 && password.Length == 0)
				{
					return Error(ServerError.AUTHORIZATION_MAIL_AND_PASSWORD_BLANK);
				}
				if (mail.Length == 0)
				{
					return Error(ServerError.AUTHORIZATION_MAIL_BLANK);
				}
				if (password.Length == 0)
				{
					return Error(ServerError.AUTHORIZATION_PASSWORD_BLANK);
				}
				if (!IsValidMail(mail))
				{
					return Error(ServerError.AUTHORIZATION_MAIL_NOT_VALID);
				}
				account = m_State.FindByMail(mail);
				if (account == null)
				{
					account = NewAccount();
					account.Mail = mail;
					account.PasswordHash = password;
				}
				else if (account.PasswordHash != password)
				{
					return Error(ServerError.AUTHORIZATION_WRONG_MAIL_OR_PASSWORD);
				}
			}
			else if (string.IsNullOrEmpty(type))
			{
				return Error(ServerError.INVALID_PARAMETRS_FOR_LOGIN);
			}
			else
			{
				// The sign-in services and the web portals (Handlers.Account.cs).
				Dictionary<string, object> error = ProviderLogin(request, type, out account);
				if (error != null)
				{
					return error;
				}
			}

			Dictionary<string, object> races = new Dictionary<string, object>();
			for (int race = 1; race < m_RaceSkills.Length; race++)
			{
				Dictionary<string, object> skills = new Dictionary<string, object>();
				for (int i = 0; i < m_SkillNames.Length; i++)
				{
					skills.Add(m_SkillNames[i], m_RaceSkills[race][i]);
				}
				races.Add(race.ToString(CultureInfo.InvariantCulture), skills);
			}
			Dictionary<string, object> init = new Dictionary<string, object>
			{
				{ "current_user", new Dictionary<string, object> { { "user", UserTable(account) } } },
				{ "races", races },
				{ "hs", m_State.OpenSession(account) },
				{ "time", Now() }
			};
			AddLoginNotices(request, account, init);
			AddInitEvents(account, init);
			return Vars(new Dictionary<string, object> { { "init", init } });
		}

		/// <summary>
		/// A new account whose hero is still to be made: the client seeds the same tutorial value (NEW_SYSTEM with
		/// step 0, sent as step + 1) for a temporary user.
		/// </summary>
		private Account NewAccount()
		{
			Account account = m_State.CreateAccount();
			account.Hero.TutorialStep = NEW_SYSTEM | 1;
			account.Hero.ScreenId = SCREEN_CRAFT_HERO;
			return account;
		}

		/// <summary>
		/// The client's own test (World.IsValidEmail).
		/// </summary>
		private static bool IsValidMail(string mail)
		{
			return Regex.IsMatch(mail, "^([a-zA-Z0-9\\.\\-_]+)@([a-zA-Z0-9\\-_]+)((\\.([a-zA-Z0-9]){2,4})+)$", RegexOptions.IgnoreCase);
		}

		#endregion

		#region Hero creation and tutorial

		/// <summary>
		/// player/generate_name/: cnt free names for the gender as generated_names (NamesEventAction; the client
		/// takes the first). Names match the client's rule ^[a-zA-Z0-9]{3,15}$.
		/// </summary>
		private Dictionary<string, object> GenerateName(Request request)
		{
			bool female = request.Get("gender") == "f";
			string[] starts = female ? m_FemaleStarts : m_MaleStarts;
			string[] ends = female ? m_FemaleEnds : m_MaleEnds;
			int count = Math.Clamp(IntField(request, "cnt"), 1, 10);
			List<object> names = new List<object>();
			while (names.Count < count)
			{
				string name = starts[m_State.Random.Next(starts.Length)] + ends[m_State.Random.Next(ends.Length)];
				while (m_State.IsNameTaken(name, request.Account) || names.Contains(name))
				{
					name += m_State.Random.Next(10).ToString(CultureInfo.InvariantCulture);
				}
				names.Add(name);
			}
			return Vars(new Dictionary<string, object> { { "generated_names", names } });
		}

		/// <summary>
		/// player/check_name/: whether a hero bears the name (UserExistsAction reads a bool).
		/// </summary>
		private Dictionary<string, object> CheckName(Request request)
		{
			string name = (request.Get("name") ?? string.Empty).Trim();
			bool exists = name.Length > 0 && m_State.IsNameTaken(name, null);
			return Vars(new Dictionary<string, object> { { "user_exists", exists } });
		}

		/// <summary>
		/// The rules of a hero's name and race, for a new hero (player/set_skin/) and a changed one
		/// (player/change_skin/): the error answer, or null when both are right.
		/// </summary>
		private Dictionary<string, object> SkinError(Account account, string name, int race)
		{
			if (name.Length == 0)
			{
				return Error(ServerError.AUTHORIZATION_LOGIN_CANT_BE_BLANK);
			}
			if (name.Length < 3)
			{
				return Error(ServerError.AUTHORIZATION_LOGIN_IS_TOO_SHORT);
			}
			if (name.Length > 15)
			{
				return Error(ServerError.AUTHORIZATION_LOGIN_IS_TOO_LONG);
			}
			if (!Regex.IsMatch(name, "^[a-zA-Z0-9]+$"))
			{
				return Error(ServerError.AUTHORIZATION_LOGIN_CONTAINS_SPECIAL_SYMBOLS);
			}
			if (m_State.IsNameTaken(name, account))
			{
				return Error(ServerError.AUTHORIZATION_LOGIN_IS_BUSY);
			}
			if (race < 1 || race >= m_RaceSkills.Length)
			{
				return Error(ServerError.AUTHORIZATION_WRONG_RACE_ID);
			}
			return null;
		}

		/// <summary>
		/// player/set_skin/: creates the hero of a temporary account from the form (name, race, gender, head, body,
		/// nose, eyes, mouth, locale, is_mail_confirmed) and answers the new user table. A hero that already exists
		/// is answered as it is, so a re-sent request does no harm.
		/// </summary>
		private Dictionary<string, object> SetSkin(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			Character hero = account.Hero;
			if (hero.Created)
			{
				return CurrentUser(account);
			}

			string name = (request.Get("name") ?? string.Empty).Trim();
			int race = IntField(request, "race");
			Dictionary<string, object> refusal = SkinError(account, name, race);
			if (refusal != null)
			{
				return refusal;
			}

			hero.Created = true;
			hero.Name = name;
			hero.Race = race;
			hero.Gender = request.Get("gender") == "f" ? "f" : "m";
			hero.Head = IntField(request, "head");
			hero.Body = IntField(request, "body");
			hero.Nose = IntField(request, "nose");
			hero.Eyes = IntField(request, "eyes");
			hero.Mouth = IntField(request, "mouth");
			if (!string.IsNullOrEmpty(request.Get("locale")))
			{
				hero.Locale = request.Get("locale");
			}
			hero.Attack = m_RaceSkills[race][0];
			hero.Defence = m_RaceSkills[race][1];
			hero.Agility = m_RaceSkills[race][2];
			hero.Health = m_RaceSkills[race][3];
			hero.Luck = m_RaceSkills[race][4];
			hero.Level = m_State.StartLevel;
			hero.Experience = LevelExperience(hero.Level) + m_State.StartExperience;
			hero.Money1 = 100;
			hero.Money2 = 10;
			hero.Energy = 120;
			hero.MaxLife = 100;
			hero.Life = m_State.StartLife;
			hero.Fights = 5;
			hero.MaxFights = 5;
			hero.InTutorial = true;
			hero.ScreenId = SCREEN_VILLAGE;
			hero.Buildings["stable"] = 1;
			hero.Buildings["wall"] = 1;
			hero.Buildings["road"] = 1;
			hero.Buildings["landscape"] = 1;
			hero.Buildings["tower"] = 1;
			hero.Buildings["golden_mine"] = 0;
			GiveStartItems(hero);
			if (request.Get("is_mail_confirmed") == "1" && account.Mail != null)
			{
				account.MailConfirmed = true;
			}
			return CurrentUser(account);
		}

		/// <summary>
		/// player/set_tutorial_step/: stores the step as sent (flags, step + 1 in the low byte). The packet has no
		/// model and no callback; a user table here would reset the client's running tutorial, so the answer is an
		/// acknowledgement.
		/// </summary>
		private Dictionary<string, object> SetTutorialStep(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			ulong step;
			if (ulong.TryParse(request.Get("step"), NumberStyles.None, CultureInfo.InvariantCulture, out step))
			{
				request.Account.Hero.TutorialStep = step;
			}
			else
			{
				Console.WriteLine("  step is not a number; the stored step is kept");
			}
			return Vars(new List<object>());
		}

		/// <summary>
		/// player/end_tutorial/: the tutorial is over. The client has set NEW_SYSTEM and TUTOR_CANCEL itself before
		/// sending the step; the stored value takes the same flags and the step (as step + 1), so that the user
		/// table gives the client back what it holds. Answered with current_user (the packet's model).
		/// </summary>
		private Dictionary<string, object> EndTutorial(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Character hero = request.Account.Hero;
			ulong step;
			if (!ulong.TryParse(request.Get("step"), NumberStyles.None, CultureInfo.InvariantCulture, out step))
			{
				ulong stored = hero.TutorialStep & 0xFF;
				step = stored == 0 ? 0 : stored - 1;
			}
			hero.TutorialStep = (hero.TutorialStep & ~0xFFUL) | NEW_SYSTEM | TUTOR_CANCEL | ((step + 1) & 0xFF);
			hero.InTutorial = false;
			return CurrentUser(request.Account);
		}

		#endregion

		#region Login chain (prices, mansion, items, gifts, shop)

		/// <summary>
		/// player/prices/: the price list (InitTableAction -> PriceRegistry.Init). Only the keys whose reader takes a
		/// {"price":{money1|money2}} table are listed (MoneyPrice, SkipTimerPrice, ChangeSkinPrice, ...).
		/// </summary>
		private Dictionary<string, object> Prices(Request request)
		{
			Dictionary<string, object> prices = new Dictionary<string, object>
			{
				{ "cancel_fight_timer", Price("money2", 1) },
				{ "skip_quest_timer", Price("money2", 1) },
				{ "change_skin_price", Price("money2", 5) },
				{ "guard_resume_price", Price("money2", 2) },
				{ "restore_fights_price", Price("money2", 3) },
				{ "shop_new_items_price", Price("money2", 2) },
				{ "guild_create_price", Price("money2", GUILD_CREATE_PRICE) }
			};
			AddEconomyPrices(prices);
			AddFightPrices(prices);
			return Vars(new Dictionary<string, object> { { "prices", prices } });
		}

		private static Dictionary<string, object> Price(string money, int amount)
		{
			return new Dictionary<string, object> { { "price", new Dictionary<string, object> { { money, amount } } } };
		}

		/// <summary>
		/// mansion/index/ and player/mansion/: the buildings of the account named by id, or of the session's own,
		/// as userbuildings: {key: {"level": int}} (CharacterSaveAction -> CharacterInfo.SetBuildingsInfo), and the
		/// buildings' upgrade tables as mansion (Handlers.HeroVillage.cs).
		/// </summary>
		private Dictionary<string, object> Mansion(Request request)
		{
			Account account;
			Dictionary<string, object> error = OwnerOrSession(request, out account);
			if (error != null)
			{
				return error;
			}
			Dictionary<string, object> buildings = new Dictionary<string, object>();
			foreach (KeyValuePair<string, int> building in account.Hero.Buildings)
			{
				// A treasury is listed with its active_till while it is held (Handlers.HeroVillage.cs).
				if (!building.Key.EndsWith("_treasury", StringComparison.Ordinal) || account.Hero.ActiveTill.ContainsKey(building.Key))
				{
					buildings.Add(building.Key, BuildingTable(account.Hero, building.Key));
				}
			}
			return Vars(new Dictionary<string, object> { { "userbuildings", buildings }, { "mansion", BuildingTables() } });
		}

		/// <summary>
		/// The account whose id the form names, or the session's account when there is no id.
		/// </summary>
		private Dictionary<string, object> OwnerOrSession(Request request, out Account account)
		{
			string id = request.Get("id");
			if (string.IsNullOrEmpty(id))
			{
				account = request.Account;
				return account == null ? Error(ServerError.AUTHORIZATION_NEED_TO_LOG_IN) : null;
			}
			int number;
			account = int.TryParse(id, out number) ? m_State.FindById(number) : null;
			return account == null ? Error(ServerError.GLOBAL_USER_NOT_FOUND) : null;
		}

		/// <summary>
		/// v1/player/items/: the user table and the hero's items, user_items: [{"user_item": item}] (the
		/// current_user key fires the callback; user_items goes to CharacterInfo's items reader).
		/// </summary>
		private Dictionary<string, object> CurrentItems(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<object> items = new List<object>();
			foreach (Dictionary<string, object> item in request.Account.Hero.Items)
			{
				items.Add(new Dictionary<string, object> { { "user_item", item } });
			}
			Dictionary<string, object> answer = CurrentUser(request.Account);
			((Dictionary<string, object>)answer["vars"]).Add("user_items", items);
			return answer;
		}

		/// <summary>
		/// player/gifts/: the gifts of the account named by id (or the session's) as vars.gifts, an array. It is
		/// sent alone: beside current_user, Vars2Table would not dispatch it.
		/// </summary>
		private Dictionary<string, object> Gifts(Request request)
		{
			Account account;
			Dictionary<string, object> error = OwnerOrSession(request, out account);
			if (error != null)
			{
				return error;
			}
			return Vars(new Dictionary<string, object> { { "gifts", new List<object>(account.Hero.Gifts) } });
		}

		/// <summary>
		/// v2/shop/items/: the merchant's stock as merchant: [{category: [item, ...]}, ...], the shape
		/// Merchant.OnItemListReceived walks; with cat, only that category.
		/// </summary>
		private Dictionary<string, object> ShopItems(Request request)
		{
			string cat = request.Get("cat");
			List<object> groups = new List<object>();
			foreach (string category in new string[] { "weapon", "outfit", "potions", "boost", "gifts" })
			{
				if (!string.IsNullOrEmpty(cat) && cat != category)
				{
					continue;
				}
				List<object> items = new List<object>();
				foreach (KeyValuePair<string, Dictionary<string, object>> entry in ShopStock(request.Account).Concat(GiftStock()))
				{
					if (entry.Key == category)
					{
						items.Add(entry.Value);
					}
				}
				groups.Add(new Dictionary<string, object> { { category, items } });
			}
			return Vars(new Dictionary<string, object> { { "merchant", groups } });
		}

		/// <summary>
		/// The merchant's stock: category -> item as Item.FromJson reads it (key prefix gives the slot and
		/// category: w_ weapon, a_/h_/s_ armour, helmet and shield, p_ potion, b_ boost; b_016 is the client's gift
		/// box), with its name's locale id (title). What an item does is named by its fields: a skill bonus, the life
		/// a potion restores (reduce_health), the hours a boost, or a potion that takes one of the hero's potion
		/// places (the client's p_005-p_007), stays on the hero (active_hours), what a gift box holds (money2, shown
		/// by its description).
		/// </summary>
		private static List<KeyValuePair<string, Dictionary<string, object>>> ShopStock()
		{
			List<KeyValuePair<string, Dictionary<string, object>>> stock = new List<KeyValuePair<string, Dictionary<string, object>>>
			{
				ShopItem("weapon", 1, "w_001", 1, "attack", 2, 40, 50730),
				ShopItem("weapon", 2, "w_002", 3, "attack", 4, 120, 50731),
				ShopItem("outfit", 3, "a_001", 1, "defence", 2, 40, 50732),
				ShopItem("outfit", 4, "h_001", 1, "health", 2, 30, 50733),
				ShopItem("outfit", 5, "s_001", 2, "defence", 3, 60, 50734),
				ShopItem("potions", 6, "p_001", 1, "reduce_health", 50, 10, 50735),
				ShopItem("boost", 7, "b_001", 1, "attack", 3, 20, 50736),
				ShopItem("boost", 8, "b_016", 1, "money2", 2, 50, 50737),
				ShopItem("potions", 9, "p_005", 1, "reduce_health", 20, 30, 50739),
				ShopItem("potions", 10, "p_006", 1, "reduce_health", 30, 50, 50740),
				ShopItem("potions", 11, "p_007", 1, "reduce_health", 40, 70, 50741)
			};
			stock[6].Value.Add("active_hours", 1);
			stock[7].Value.Add("description", 50738);
			stock[8].Value.Add("active_hours", 1);
			stock[9].Value.Add("active_hours", 2);
			stock[10].Value.Add("active_hours", 3);
			return stock;
		}

		private static KeyValuePair<string, Dictionary<string, object>> ShopItem(string category, int id, string key, int requiredLevel, string effect, int value, int gold, int title)
		{
			Dictionary<string, object> item = new Dictionary<string, object>
			{
				{ "shop_position", id },
				{ "key", key },
				{ "title", title },
				{ "required_level", requiredLevel },
				{ effect, value },
				{ "price", new Dictionary<string, object> { { "money1", gold } } },
				{ "sell_cost_money1", gold / 2 }
			};
			return new KeyValuePair<string, Dictionary<string, object>>(category, item);
		}

		#endregion

		#region Session and account

		/// <summary>
		/// blank/: the keep-alive; answers the user table (model current_user;user).
		/// </summary>
		private Dictionary<string, object> Blank(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// player/logout/: ends the session (the client ignores the answer).
		/// </summary>
		private Dictionary<string, object> Logout(Request request)
		{
			m_State.CloseSession(request.Hs);
			return Vars(new List<object>());
		}

		/// <summary>
		/// log_client_error/: the client's error report (version, data = "ver#os#userId#...#message#trace").
		/// </summary>
		private Dictionary<string, object> LogClientError(Request request)
		{
			Console.WriteLine("  client error (version " + request.Get("version") + "): " + request.Get("data"));
			return Vars(new List<object>());
		}

		/// <summary>
		/// player/reset_password/: gives the mail account a new password. The stand-in's "mail" is its log: the new
		/// password is printed there. Answered as sent (TableTimeAction fires the callback).
		/// </summary>
		private Dictionary<string, object> ResetPassword(Request request)
		{
			string mail = (request.Get("mail") ?? string.Empty).Trim();
			if (mail.Length == 0)
			{
				return Error(ServerError.AUTHORIZATION_MAIL_BLANK);
			}
			if (!IsValidMail(mail))
			{
				return Error(ServerError.AUTHORIZATION_MAIL_NOT_VALID);
			}
			Account account = m_State.FindByMail(mail);
			if (account == null)
			{
				return Error(ServerError.AUTHORIZATION_USER_NOT_EXISTS);
			}
			string password = m_State.NewToken().Substring(0, 8);
			account.PasswordHash = Md5Hex(password);
			Console.WriteLine("  mail to " + account.Mail + ": your new password is " + password);
			return Vars(new Dictionary<string, object> { { "sent", true } });
		}

		/// <summary>
		/// Lowercase MD5 hex of the UTF-8 text, as the client's World.ComputeMd5Text hashes a password.
		/// </summary>
		private static string Md5Hex(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		/// <summary>
		/// player/set_locale/: stores the hero's locale and answers the user table (model current_user;...), with
		/// resources_url, the link to the locale's file, when there is one (CharacterInfo.ApplyTable loads it).
		/// </summary>
		private Dictionary<string, object> SetLocale(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string locale = request.Get("locale");
			if (!string.IsNullOrEmpty(locale))
			{
				request.Account.Hero.Locale = locale;
			}
			Dictionary<string, object> user = UserTable(request.Account);
			if (Array.Exists(LocaleFiles(), f => System.IO.Path.GetFileName(f) == request.Account.Hero.Locale + ".txt"))
			{
				user.Add("resources_url", request.BaseUrl + "res/" + BUNDLE_VERSION + "/" + request.Account.Hero.Locale + ".txt");
			}
			return Vars(new Dictionary<string, object> { { "current_user", new Dictionary<string, object> { { "user", user } } } });
		}

		#endregion
	}
}
