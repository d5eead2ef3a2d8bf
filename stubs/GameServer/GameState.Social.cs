// Stand-in for the game's server: the state of the fair and social jobs (the fair's games and tournaments, chat,
// support, friends, gifts, the info board) beside the accounts of GameState.cs.
using System;
using System.Collections.Generic;

namespace GameServer
{
	internal partial class Character
	{
		// money4: the tokens the fair's games cost. A new hero starts with a few.
		internal int Money4 = 30;
		// When the wheel of fortune was last spun (Unix seconds).
		internal int WheelLastPlay;
		// The thimbles round under way: its bet in gold (0: none) and the slot (0..3) the ball ends under; the
		// rounds played on ThimblesDay (days since 1970).
		internal int ThimblesBet;
		internal int ThimblesBall;
		internal int ThimblesDay;
		internal int ThimblesRounds;
	}

	internal partial class Account
	{
		// Who this player ignores in the chat (account ids), and until when the chat is closed to him (Unix seconds).
		internal List<int> Ignored = new List<int>();
		internal int ChatBannedUntil;
		// The chat lines up to this id are cleared from his messages window; the lines to him not yet read.
		internal int MessagesClearedTo;
		internal int Unread;
		// The letters to support and their answers.
		internal List<ChatLine> Support = new List<ChatLine>();
		// The info board's events of this player, newest last: {"id", "kind", "created_at", ...}.
		internal List<Dictionary<string, object>> Board = new List<Dictionary<string, object>>();
		// What the info board's statistics count: key (an EStatistics name) and amount, when.
		internal List<Statistic> Statistics = new List<Statistic>();
	}

	/// <summary>
	/// One line of the chat (public, addressed or private), of a player's letters to support, or the chat's note of a
	/// ban or a gift.
	/// </summary>
	internal class ChatLine
	{
		internal int Id;
		internal int FromId;
		internal string FromName = string.Empty;
		internal int ToId;
		internal string ToName = string.Empty;
		internal bool Private;
		internal int CreatedAt;
		internal string Message = string.Empty;
		internal bool IsSystem;
		internal int BanDuration;
		internal string GiftKey;
		internal int GiftTitle;
		internal bool FromModerator;
		internal bool ToModerator;
	}

	internal class Statistic
	{
		internal string Key;
		internal int Amount;
		internal int Time;
	}

	/// <summary>
	/// A friendship between two accounts: asked by From, confirmed by To.
	/// </summary>
	internal class Friendship
	{
		internal int From;
		internal int To;
		internal bool Confirmed;
	}

	/// <summary>
	/// A kind of archery tournament (what it costs and what its first three places win) and its rounds.
	/// </summary>
	internal class TournamentKind
	{
		internal int Id;
		internal string Money;
		internal int Bet;
		internal int Tokens;
		internal int MaxUsers;
		internal int[] Prizes;
	}

	/// <summary>
	/// One round of a tournament kind: the players who joined, their scores once submitted, and its end.
	/// </summary>
	internal class TournamentRound
	{
		internal int Id;
		internal TournamentKind Kind;
		internal int StartedAt;
		internal int EndsAt;
		internal bool Finished;
		internal List<int> Players = new List<int>();
		internal Dictionary<int, int> Scores = new Dictionary<int, int>();
	}

	internal partial class GameState
	{
		private readonly List<ChatLine> m_Chat = new List<ChatLine>();
		private int m_NextLineId = 1;
		private int m_NextEventId = 1;
		private int m_NextGiftId = 1;
		private readonly List<Friendship> m_Friendships = new List<Friendship>();
		private readonly List<TournamentRound> m_Rounds = new List<TournamentRound>();
		private int m_NextRoundId = 1;

		internal List<ChatLine> Chat
		{
			get { return m_Chat; }
		}

		internal List<Friendship> Friendships
		{
			get { return m_Friendships; }
		}

		internal List<TournamentRound> Rounds
		{
			get { return m_Rounds; }
		}

		/// <summary>
		/// Every account whose hero exists.
		/// </summary>
		internal List<Account> Heroes
		{
			get { return m_Accounts.FindAll(a => a.Hero.Created); }
		}

		/// <summary>
		/// The heroes with an open session (logged in and not logged out), by account id.
		/// </summary>
		internal List<Account> Online
		{
			get
			{
				List<Account> online = new List<Account>();
				foreach (Account account in m_Sessions.Values)
				{
					if (account.Hero.Created && !online.Contains(account))
					{
						online.Add(account);
					}
				}
				online.Sort((a, b) => a.Id.CompareTo(b.Id));
				return online;
			}
		}

		/// <summary>
		/// The experience a new hero has beyond the start of his level: none, or the number in the environment
		/// variable GAMESERVER_START_EXPERIENCE (a tester's setting, as GAMESERVER_START_LEVEL, to reach what the
		/// game opens only once a level is under way, such as the archery tournaments).
		/// </summary>
		internal int StartExperience
		{
			get
			{
				int experience;
				return int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_START_EXPERIENCE"), out experience) && experience > 0 ? experience : 0;
			}
		}

		internal Account FindByName(string name)
		{
			return m_Accounts.Find(a => a.Hero.Created && string.Equals(a.Hero.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Whether the account is a chat moderator: the account ids in the environment variable GAMESERVER_MODERATORS
		/// (comma separated; a tester's setting, as the game's moderators are appointed by its operators).
		/// </summary>
		internal static bool IsModerator(Account account)
		{
			string ids = Environment.GetEnvironmentVariable("GAMESERVER_MODERATORS");
			if (account == null || string.IsNullOrEmpty(ids))
			{
				return false;
			}
			foreach (string id in ids.Split(','))
			{
				int number;
				if (int.TryParse(id.Trim(), out number) && number == account.Id)
				{
					return true;
				}
			}
			return false;
		}

		internal ChatLine AddChatLine(ChatLine line)
		{
			line.Id = m_NextLineId++;
			m_Chat.Add(line);
			return line;
		}

		internal int NextLineId()
		{
			return m_NextLineId++;
		}

		internal int NextGiftId()
		{
			return m_NextGiftId++;
		}

		internal int NextRoundId()
		{
			return m_NextRoundId++;
		}

		/// <summary>
		/// Puts an event on the account's info board: kind (EKind) and what its text needs.
		/// </summary>
		internal Dictionary<string, object> AddBoardEvent(Account account, int kind, int time, Dictionary<string, object> fields)
		{
			Dictionary<string, object> e = new Dictionary<string, object>
			{
				{ "id", m_NextEventId++ },
				{ "kind", kind },
				{ "created_at", time }
			};
			if (fields != null)
			{
				foreach (KeyValuePair<string, object> field in fields)
				{
					e[field.Key] = field.Value;
				}
			}
			account.Board.Add(e);
			return e;
		}

		/// <summary>
		/// Counts an amount for the info board's statistics (key: an EStatistics name such as wins_count or
		/// money1_won).
		/// </summary>
		internal void AddStatistic(Account account, string key, int amount, int time)
		{
			account.Statistics.Add(new Statistic { Key = key, Amount = amount, Time = time });
		}

		internal Friendship FindFriendship(int a, int b)
		{
			return m_Friendships.Find(f => (f.From == a && f.To == b) || (f.From == b && f.To == a));
		}
	}
}
