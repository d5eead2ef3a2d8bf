// Stand-in for the game's server: the state it keeps in memory (accounts, their characters and the sessions).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
	/// <summary>
	/// Error codes the client knows (enum ServerErrorCode in the client, TrapbotController.cs), sent as vars.errorID.
	/// </summary>
	internal static partial class ServerError
	{
		internal const int INVALID_PARAMETRS_FOR_LOGIN = 1;
		internal const int GLOBAL_SERVER_ERROR = 666;
		internal const int GLOBAL_USER_NOT_FOUND = 10013;
		internal const int AUTHORIZATION_NEED_TO_LOG_IN = 11002;
		internal const int AUTHORIZATION_LOGIN_IS_BUSY = 11004;
		internal const int AUTHORIZATION_LOGIN_CANT_BE_BLANK = 11005;
		internal const int AUTHORIZATION_LOGIN_IS_TOO_SHORT = 11006;
		internal const int AUTHORIZATION_LOGIN_IS_TOO_LONG = 11007;
		internal const int AUTHORIZATION_LOGIN_CONTAINS_SPECIAL_SYMBOLS = 11008;
		internal const int AUTHORIZATION_WRONG_RACE_ID = 11011;
		internal const int AUTHORIZATION_WRONG_MAIL_OR_PASSWORD = 11014;
		internal const int AUTHORIZATION_USER_NOT_EXISTS = 11016;
		internal const int AUTHORIZATION_MAIL_NOT_VALID = 11017;
		internal const int AUTHORIZATION_MAIL_AND_PASSWORD_BLANK = 11019;
		internal const int AUTHORIZATION_MAIL_BLANK = 11024;
		internal const int AUTHORIZATION_PASSWORD_BLANK = 11026;
	}

	/// <summary>
	/// A player's account: a guest is known by its auth_key, a mail account by its address and password hash
	/// (the lowercase MD5 hex the client sends). One account can hold both.
	/// </summary>
	internal partial class Account
	{
		internal int Id;
		internal string AuthKey;
		internal string Mail;
		internal string PasswordHash;
		internal bool MailConfirmed;
		internal Character Hero = new Character();
		// Events not yet told to the client, each {"kind": EKind, ...}; the next answer carries them.
		internal List<Dictionary<string, object>> Events = new List<Dictionary<string, object>>();
	}

	/// <summary>
	/// The account's hero. Until player/set_skin creates it, the account is temporary (is_temp).
	/// </summary>
	internal partial class Character
	{
		internal bool Created;
		internal string Name = string.Empty;
		internal int Race;
		internal string Gender = "m";
		internal int Head;
		internal int Body;
		internal int Nose;
		internal int Eyes;
		internal int Mouth;
		internal int Level = 1;
		internal int Experience;
		internal int Attack;
		internal int Defence;
		internal int Agility;
		internal int Health;
		internal int Luck;
		// money1 is gold, money2 the shrooms; money3 the shrooms bought with real money (the client shows money2 +
		// money3); money4, the tokens, is in GameState.Social.cs.
		internal int Money1;
		internal int Money2;
		internal int Money3;
		internal int Energy;
		internal int Life;
		internal int MaxLife;
		internal int Fights;
		internal int MaxFights;
		// Kept as the client sends it in player/set_tutorial_step/: flags above the low byte, step + 1 in it.
		internal ulong TutorialStep;
		internal bool InTutorial;
		internal string Locale = "en";
		// EScreenID: craft_hero (10) until the hero exists, then the last sc_id the client sent.
		internal int ScreenId = 10;
		// Building key (as the client's SetBuildingsInfo reads them) to level.
		internal Dictionary<string, int> Buildings = new Dictionary<string, int>();
		// Each item as the client's Item.FromJson reads it.
		internal List<Dictionary<string, object>> Items = new List<Dictionary<string, object>>();
		internal List<Dictionary<string, object>> Gifts = new List<Dictionary<string, object>>();
	}

	internal partial class GameState
	{
		private readonly List<Account> m_Accounts = new List<Account>();
		private readonly Dictionary<string, Account> m_Sessions = new Dictionary<string, Account>();
		private readonly Random m_Random = new Random();

		internal Random Random
		{
			get { return m_Random; }
		}

		/// <summary>
		/// The level a new hero starts at: 1, or the number in the environment variable GAMESERVER_START_LEVEL (a
		/// tester's setting, to reach what the game opens only at a higher level).
		/// </summary>
		internal int StartLevel
		{
			get
			{
				int level;
				return int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_START_LEVEL"), out level) && level > 1 ? level : 1;
			}
		}

		internal Account CreateAccount()
		{
			Account account = new Account();
			account.Id = m_Accounts.Count + 1;
			m_Accounts.Add(account);
			return account;
		}

		internal Account FindById(int id)
		{
			return m_Accounts.Find(a => a.Id == id);
		}

		internal Account FindByAuthKey(string authKey)
		{
			return m_Accounts.Find(a => a.AuthKey == authKey);
		}

		internal Account FindByMail(string mail)
		{
			return m_Accounts.Find(a => a.Mail != null && string.Equals(a.Mail, mail, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Whether a created hero other than the given account's already bears the name (names compare without case).
		/// </summary>
		internal bool IsNameTaken(string name, Account except)
		{
			return m_Accounts.Exists(a => a != except && a.Hero.Created && string.Equals(a.Hero.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A new session id (hs) for the account. It goes into URLs unescaped, so it is plain hex.
		/// </summary>
		internal string OpenSession(Account account)
		{
			string hs = NewToken();
			m_Sessions.Add(hs, account);
			return hs;
		}

		internal Account GetSession(string hs)
		{
			Account account;
			if (hs != null && m_Sessions.TryGetValue(hs, out account))
			{
				return account;
			}
			return null;
		}

		internal void CloseSession(string hs)
		{
			if (hs != null)
			{
				m_Sessions.Remove(hs);
			}
		}

		/// <summary>
		/// 32 random lowercase hex digits (auth keys, session ids).
		/// </summary>
		internal string NewToken()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		}
	}
}
