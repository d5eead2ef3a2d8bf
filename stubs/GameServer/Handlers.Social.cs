// Stand-in for the game's server: the commands of the fair and social jobs (the wheel of fortune, thimbles, archery
// tournaments, chat and private messages, ignore list and chat bans, support letters, who is online, the info board,
// friends, gifts). Each answer is computed from the request's fields and the state in GameState.Social.cs, in the
// shape the client's readers take (Action.Create and the screens' handlers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameServer
{
	internal partial class Handlers
	{
		// Error codes (ServerErrorCode in the client) that these commands answer.
		private const int ERR_NOT_ENOUGH_MONEY1 = 10000;
		private const int ERR_NOT_ENOUGH_MONEY2 = 10001;
		private const int ERR_NOT_ENOUGH_MONEY4 = 10002;
		private const int ERR_BANNED_CHAT = 13100;
		private const int ERR_FRIENDSHIP_REQUEST_ALREADY_SENT = 13201;
		private const int ERR_FRIENDSHIP_REQUEST_ALREADY_FRIENDS = 13202;
		private const int ERR_SUPPORT_LIMIT = 13300;
		private const int ERR_CHAT_IGNORE_USER_NOT_EXISTS = 13471;
		private const int ERR_CHAT_IGNORE_USER_ALREADY_IN_LIST = 13472;
		private const int ERR_MINI_GAME_WHEEL_WAIT_1_DAY = 13750;
		private const int ERR_TOURNAMENTS_LOW_LEVEL = 13950;
		private const int ERR_TOURNAMENTS_YOU_ARE_NOT_PARTICIPATING = 13951;
		private const int ERR_TOURNAMENTS_TIME_IS_UP = 13952;
		// EKind values of the info board's events.
		private const int KIND_GIFT = 10;
		private const int KIND_GAME_WELLCOME = 20;
		private const int KIND_FRIENDSHIP_REQUEST = 26;
		private const int KIND_FRIENDSHIP_CANCELED = 27;
		private const int KIND_FRIENDSHIP_CONFIRMED = 28;
		private const int KIND_TOURNAMENT_IS_FINISHED = 46;
		// EScreenID of the chat, for who is in it.
		private const int SCREEN_CHAT = 195;
		private const int DAY = 86400;
		// Lines of a page of the messages window, of the chat window and of a list (online, ratings, ignore list).
		private const int MESSAGES_PAGE = 20;
		private const int CHAT_LINES = 30;
		private const int LIST_PAGE = 20;
		// A chat ban lasts an hour (the client's ban dialog says so).
		private const int BAN_SECONDS = 3600;
		// Letters to support a player may write in a day.
		private const int SUPPORT_PER_DAY = 10;
		// Thimbles: the bets and the rounds a day.
		private const int THIMBLES_MIN_BET = 1;
		private const int THIMBLES_MAX_BET = 100;
		private const int THIMBLES_TOKENS = 1;
		private const int THIMBLES_ROUNDS = 10;

		// The eight slots of the wheel of fortune (w1..w8): a money prize, or "i_000" for the empty slot.
		private static readonly object[] m_Wheel =
		{
			Money("money1", 50),
			Money("money4", 5),
			Money("money2", 2),
			"i_000",
			Money("money1", 100),
			Money("money4", 10),
			Money("money1", 20),
			Money("money2", 5)
		};

		// The archery tournaments: id, money, bet, tokens, players, prizes of the first three places.
		private static readonly TournamentKind[] m_TournamentKinds =
		{
			new TournamentKind { Id = 1, Money = "money1", Bet = 10, Tokens = 5, MaxUsers = 10, Prizes = new int[] { 50, 30, 20 } },
			new TournamentKind { Id = 2, Money = "money1", Bet = 50, Tokens = 5, MaxUsers = 10, Prizes = new int[] { 250, 150, 100 } },
			new TournamentKind { Id = 3, Money = "money1", Bet = 100, Tokens = 10, MaxUsers = 10, Prizes = new int[] { 500, 300, 200 } },
			new TournamentKind { Id = 4, Money = "money2", Bet = 1, Tokens = 5, MaxUsers = 10, Prizes = new int[] { 5, 3, 2 } },
			new TournamentKind { Id = 5, Money = "money2", Bet = 5, Tokens = 10, MaxUsers = 10, Prizes = new int[] { 25, 15, 10 } }
		};

		private void RegisterSocial()
		{
			m_Table.Add("fair/init_wheel", InitWheel);
			m_Table.Add("fair/play_wheel", PlayWheel);
			m_Table.Add("fair/init_thimbles", InitThimbles);
			m_Table.Add("fair/start_thimbles", StartThimbles);
			m_Table.Add("fair/play_thimbles", PlayThimbles);
			m_Table.Add("v2/tournament/index", Tournaments);
			m_Table.Add("v1/tournament/join", JoinTournament);
			m_Table.Add("v1/tournament/submit_score", SubmitScore);
			m_Table.Add("tournament/history", TournamentHistory);
			m_Table.Add("tournament/rating", TournamentRating);
			m_Table.Add("v1/tournament/result", TournamentResult);
			m_Table.Add("chat/get_messages", ChatMessages);
			m_Table.Add("chat/get_old_messages", OldChatMessages);
			m_Table.Add("chat/post_message", PostChatMessage);
			m_Table.Add("chat/clear_all_messages", ClearMessages);
			m_Table.Add("chat/get_ignored_list", IgnoredList);
			m_Table.Add("chat/add_to_ignore", AddToIgnore);
			m_Table.Add("chat/del_from_ignore", RemoveFromIgnore);
			m_Table.Add("chat/ban", BanChatUser);
			m_Table.Add("player/users_in_location", UsersInLocation);
			m_Table.Add("feedback/get_messages", SupportLetters);
			m_Table.Add("feedback/post_message", PostSupportLetter);
			m_Table.Add("info_board/users_online", UsersOnline);
			m_Table.Add("info_board/user_events", UserEvents);
			m_Table.Add("info_board/friend_events", FriendEvents);
			m_Table.Add("news/index", NewsIndex);
			m_Table.Add("news/get_news", GetNews);
			m_Table.Add("info_board/rating_by_level", RatingByLevel);
			m_Table.Add("info_board/rating_by_money", RatingByMoney);
			m_Table.Add("info_board/rating_by_wins", RatingByWins);
			m_Table.Add("info_board/statistics", Statistics);
			m_Table.Add("player/statistics", Statistics);
			m_Table.Add("player/friends", FriendsList);
			m_Table.Add("player/send_friendship", SendFriendship);
			m_Table.Add("player/confirm_friendship", ConfirmFriendship);
			m_Table.Add("player/delete_friendship", DeleteFriendship);
			m_Table.Add("shop/send_gift", SendGift);
		}

		#region Helpers

		private static Dictionary<string, object> Money(string money, int amount)
		{
			return new Dictionary<string, object> { { money, amount } };
		}

		/// <summary>
		/// An answer that changes the hero and carries a block for the screen: vars as a list, so that the client
		/// applies the user table (key "user") and hands the block on to the packet's callback (a user table beside
		/// it in one object would keep the block from being read).
		/// </summary>
		private static Dictionary<string, object> WithUser(Account account, string key, object value)
		{
			return Vars(new List<object>
			{
				new Dictionary<string, object> { { "user", UserTable(account) } },
				new Dictionary<string, object> { { key, value } }
			});
		}

		/// <summary>
		/// The keys of the user table that the fair and social jobs keep: tokens, the last spin of the wheel, the
		/// moderator's mark and the unread private messages.
		/// </summary>
		private static void AddSocialKeys(Account account, Dictionary<string, object> user)
		{
			user["money4"] = account.Hero.Money4;
			user["wheel_last_play_time"] = account.Hero.WheelLastPlay;
			user["moder"] = GameState.IsModerator(account) ? 1 : 0;
			user["new_message_count"] = account.Unread;
		}

		/// <summary>
		/// How much of a money the hero has: money1 gold, money2 shrooms, money4 tokens.
		/// </summary>
		private static int Purse(Character hero, string money)
		{
			switch (money)
			{
				case "money1":
					return hero.Money1;
				case "money2":
					return hero.Money2;
				case "money4":
					return hero.Money4;
				default:
					return 0;
			}
		}

		private static void Pay(Character hero, string money, int amount)
		{
			switch (money)
			{
				case "money1":
					hero.Money1 += amount;
					break;
				case "money2":
					hero.Money2 += amount;
					break;
				case "money4":
					hero.Money4 += amount;
					break;
			}
		}

		private static int NotEnough(string money)
		{
			switch (money)
			{
				case "money2":
					return ERR_NOT_ENOUGH_MONEY2;
				case "money4":
					return ERR_NOT_ENOUGH_MONEY4;
				default:
					return ERR_NOT_ENOUGH_MONEY1;
			}
		}

		#endregion

		#region Wheel of fortune

		/// <summary>
		/// fair/init_wheel/: the eight slots as wheel_of_fortune {w1..w8} (WheelOfFortuneAction).
		/// </summary>
		private Dictionary<string, object> InitWheel(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dictionary<string, object> wheel = new Dictionary<string, object>();
			for (int i = 0; i < m_Wheel.Length; i++)
			{
				wheel.Add("w" + (i + 1).ToString(CultureInfo.InvariantCulture), m_Wheel[i]);
			}
			return Vars(new Dictionary<string, object> { { "wheel_of_fortune", wheel } });
		}

		/// <summary>
		/// fair/play_wheel/: one spin a day. The wheel stops on a random slot (key 1..8); its prize goes to the hero
		/// (result: the prize, or false for the empty slot), and user.wheel_last_play_time is the spin's time
		/// (UserDataAction2). The client asks for the user table after a won prize.
		/// </summary>
		private Dictionary<string, object> PlayWheel(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			Character hero = account.Hero;
			int now = Now();
			if (now - hero.WheelLastPlay < DAY)
			{
				return Error(ERR_MINI_GAME_WHEEL_WAIT_1_DAY);
			}
			hero.WheelLastPlay = now;
			int slot = m_State.Random.Next(m_Wheel.Length);
			object result = false;
			Dictionary<string, object> prize = m_Wheel[slot] as Dictionary<string, object>;
			if (prize != null)
			{
				foreach (KeyValuePair<string, object> money in prize)
				{
					Pay(hero, money.Key, (int)money.Value);
					if (money.Key == "money1" || money.Key == "money2")
					{
						m_State.AddStatistic(account, money.Key + "_won", (int)money.Value, now);
					}
				}
				result = new Dictionary<string, object>(prize);
			}
			Dictionary<string, object> answer = new Dictionary<string, object>
			{
				{ "key", slot + 1 },
				{ "result", result },
				{ "user", new Dictionary<string, object> { { "wheel_last_play_time", now } } }
			};
			return Vars(new Dictionary<string, object> { { "wheel_of_fortune_result", answer } });
		}

		#endregion

		#region Thimbles

		/// <summary>
		/// Rounds of thimbles the hero has played today.
		/// </summary>
		private static int ThimblesRoundsToday(Character hero)
		{
			return hero.ThimblesDay == Now() / DAY ? hero.ThimblesRounds : 0;
		}

		/// <summary>
		/// fair/init_thimbles/: the bets, the tokens a round costs and whether a round may be played today
		/// (init_thimbles).
		/// </summary>
		private Dictionary<string, object> InitThimbles(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dictionary<string, object> init = new Dictionary<string, object>
			{
				{ "min_bet", THIMBLES_MIN_BET },
				{ "max_bet", THIMBLES_MAX_BET },
				{ "price_money4", THIMBLES_TOKENS },
				{ "can_play_next", ThimblesRoundsToday(request.Account.Hero) < THIMBLES_ROUNDS }
			};
			return Vars(new Dictionary<string, object> { { "init_thimbles", init } });
		}

		/// <summary>
		/// fair/start_thimbles (money1 = the bet): takes the bet and the round's tokens, hides the ball and shuffles.
		/// swaps is what GUIShellHandler.ParseResult reads: decimal digits (the ball's shell 1..4, the time of a
		/// move in hundredths of a second, then the moves 1..9), cut in pieces written in base 36 and joined by
		/// dots. The server follows the moves to know where the ball ends.
		/// </summary>
		private Dictionary<string, object> StartThimbles(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			Character hero = account.Hero;
			int bet = IntField(request, "money1");
			if (bet < THIMBLES_MIN_BET || bet > THIMBLES_MAX_BET || ThimblesRoundsToday(hero) >= THIMBLES_ROUNDS)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			if (hero.Money1 < bet)
			{
				return Error(ERR_NOT_ENOUGH_MONEY1);
			}
			if (hero.Money4 < THIMBLES_TOKENS)
			{
				return Error(ERR_NOT_ENOUGH_MONEY4);
			}
			hero.Money1 -= bet;
			hero.Money4 -= THIMBLES_TOKENS;
			if (hero.ThimblesDay != Now() / DAY)
			{
				hero.ThimblesDay = Now() / DAY;
				hero.ThimblesRounds = 0;
			}
			hero.ThimblesRounds++;
			hero.ThimblesBet = bet;

			// The moves the client plays (its codes 0..8 written 1..9); codes 2 and 3 would move a shell onto
			// itself, so they are not used. Each move swaps the shells of two slots.
			int[] codes = { 0, 1, 4, 5, 6, 7, 8 };
			int[][][] swaps =
			{
				new int[][] { new int[] { 0, 1 } },
				new int[][] { new int[] { 1, 0 } },
				null,
				null,
				new int[][] { new int[] { 0, 1 } },
				new int[][] { new int[] { 1, 2 } },
				new int[][] { new int[] { 0, 1 }, new int[] { 2, 3 } },
				new int[][] { new int[] { 0, 2 }, new int[] { 1, 3 } },
				new int[][] { new int[] { 2, 1 }, new int[] { 0, 3 } }
			};
			int ball = m_State.Random.Next(4);
			StringBuilder digits = new StringBuilder();
			digits.Append(ball + 1);
			digits.Append(35);
			int moves = 6 + m_State.Random.Next(5);
			for (int i = 0; i < moves; i++)
			{
				int code = codes[m_State.Random.Next(codes.Length)];
				digits.Append(code + 1);
				foreach (int[] pair in swaps[code])
				{
					if (ball == pair[0])
					{
						ball = pair[1];
					}
					else if (ball == pair[1])
					{
						ball = pair[0];
					}
				}
			}
			hero.ThimblesBall = ball;

			List<string> pieces = new List<string>();
			string text = digits.ToString();
			for (int i = 0; i < text.Length; i += 9)
			{
				pieces.Add(Base36(long.Parse(text.Substring(i, Math.Min(9, text.Length - i)), CultureInfo.InvariantCulture)));
			}
			return WithUser(account, "start_thimbles", new Dictionary<string, object> { { "swaps", string.Join(".", pieces) } });
		}

		private static string Base36(long value)
		{
			const string digits = "0123456789abcdefghijklmnopqrstuvwxyz";
			StringBuilder text = new StringBuilder();
			do
			{
				text.Insert(0, digits[(int)(value % 36)]);
				value /= 36;
			}
			while (value > 0);
			return text.ToString();
		}

		/// <summary>
		/// fair/play_thimbles/ (position = the slot picked, 5 when the time ran out): a right pick pays twice the
		/// bet. play_thimbles: result and whether another round may be played today.
		/// </summary>
		private Dictionary<string, object> PlayThimbles(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			Character hero = account.Hero;
			if (hero.ThimblesBet == 0)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			bool win = IntField(request, "position") == hero.ThimblesBall && request.Get("position") != null;
			int now = Now();
			if (win)
			{
				hero.Money1 += hero.ThimblesBet * 2;
				m_State.AddStatistic(account, "money1_won", hero.ThimblesBet, now);
			}
			else
			{
				m_State.AddStatistic(account, "money1_lost", hero.ThimblesBet, now);
			}
			hero.ThimblesBet = 0;
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "result", win },
				{ "can_play_next", ThimblesRoundsToday(hero) < THIMBLES_ROUNDS }
			};
			return WithUser(account, "play_thimbles", result);
		}

		#endregion

		#region Archery tournaments

		/// <summary>
		/// Ends the rounds whose time is up: the first three places (by score; a player who did not shoot scores
		/// nothing) win the kind's prizes, and each player finds the end on the info board.
		/// </summary>
		private void SettleTournaments()
		{
			int now = Now();
			foreach (TournamentRound round in m_State.Rounds)
			{
				bool allShot = round.Players.Count >= round.Kind.MaxUsers && round.Scores.Count >= round.Players.Count;
				if (round.Finished || (now < round.EndsAt && !allShot))
				{
					continue;
				}
				round.Finished = true;
				round.EndsAt = Math.Min(round.EndsAt, now);
				List<int> places = Standings(round);
				for (int i = 0; i < places.Count && i < round.Kind.Prizes.Length; i++)
				{
					Account winner = m_State.FindById(places[i]);
					if (winner != null && round.Scores.ContainsKey(places[i]))
					{
						Pay(winner.Hero, round.Kind.Money, round.Kind.Prizes[i]);
						m_State.AddStatistic(winner, round.Kind.Money + "_won", round.Kind.Prizes[i], now);
					}
				}
				foreach (int id in round.Players)
				{
					Account player = m_State.FindById(id);
					if (player != null)
					{
						m_State.AddBoardEvent(player, KIND_TOURNAMENT_IS_FINISHED, now, new Dictionary<string, object>
						{
							{ "user_id", id },
							{ "tournament_id", round.Id }
						});
					}
				}
			}
		}

		/// <summary>
		/// The round's players by score, best first (a player who did not shoot comes last).
		/// </summary>
		private static List<int> Standings(TournamentRound round)
		{
			List<int> places = new List<int>(round.Players);
			places.Sort((a, b) =>
			{
				int sa = round.Scores.ContainsKey(a) ? round.Scores[a] : -1;
				int sb = round.Scores.ContainsKey(b) ? round.Scores[b] : -1;
				return sb != sa ? sb.CompareTo(sa) : a.CompareTo(b);
			});
			return places;
		}

		/// <summary>
		/// The open round of a kind (made when the first player joins it), or null.
		/// </summary>
		private TournamentRound OpenRound(TournamentKind kind)
		{
			return m_State.Rounds.Find(r => r.Kind == kind && !r.Finished);
		}

		private static Dictionary<string, object> KindTable(TournamentKind kind)
		{
			Dictionary<string, object> table = new Dictionary<string, object>
			{
				{ "id", kind.Id },
				{ "type", kind.Id },
				{ kind.Money, kind.Bet },
				{ "money4", kind.Tokens },
				{ "max_users", kind.MaxUsers },
				{ "fee", kind.Prizes[0] },
				{ "fee2", kind.Prizes[1] },
				{ "fee3", kind.Prizes[2] }
			};
			return table;
		}

		/// <summary>
		/// v2/tournament/index/: the kinds of tournament, with the players of their open rounds and whether this
		/// player is in one (tournaments, a list; TournamentArcheryHandler).
		/// </summary>
		private Dictionary<string, object> Tournaments(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			List<object> list = new List<object>();
			foreach (TournamentKind kind in m_TournamentKinds)
			{
				Dictionary<string, object> table = KindTable(kind);
				TournamentRound round = OpenRound(kind);
				table.Add("count_users", round == null ? 0 : round.Players.Count);
				table.Add("is_play", round != null && round.Players.Contains(request.Account.Id) ? 1 : 0);
				list.Add(table);
			}
			return Vars(new Dictionary<string, object> { { "tournaments", list } });
		}

		/// <summary>
		/// v1/tournament/join/ (id = the kind): takes the bet and the tokens and puts the player in the kind's open
		/// round (a new one lasts a day). tournament.id is the round, which the bow game's score goes to.
		/// </summary>
		private Dictionary<string, object> JoinTournament(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			Account account = request.Account;
			Character hero = account.Hero;
			int id = IntField(request, "id");
			TournamentKind kind = Array.Find(m_TournamentKinds, k => k.Id == id);
			if (kind == null)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			TournamentRound round = OpenRound(kind);
			if (round != null && round.Players.Contains(account.Id))
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			if (Purse(hero, kind.Money) < kind.Bet)
			{
				return Error(NotEnough(kind.Money));
			}
			if (hero.Money4 < kind.Tokens)
			{
				return Error(ERR_NOT_ENOUGH_MONEY4);
			}
			Pay(hero, kind.Money, -kind.Bet);
			hero.Money4 -= kind.Tokens;
			int now = Now();
			if (round == null || round.Players.Count >= kind.MaxUsers)
			{
				round = new TournamentRound { Id = m_State.NextRoundId(), Kind = kind, StartedAt = now, EndsAt = now + DAY };
				m_State.Rounds.Add(round);
			}
			round.Players.Add(account.Id);
			m_State.AddStatistic(account, kind.Money + "_lost", kind.Bet, now);
			return WithUser(account, "tournament", new Dictionary<string, object> { { "id", round.Id }, { "type", kind.Id } });
		}

		/// <summary>
		/// v1/tournament/submit_score/ (id = the round, score = one digit a shot: 1, 2 or 3 for the ring hit, 0 for a
		/// miss): the score counts as the bow game counts it (100, 50 or 20 points times the multiplier, which a
		/// bull's-eye raises by a half up to 15 without using up the arrow; 50 times the multiplier for each of the
		/// 20 arrows left over when the time ran out). score_submitted (the whole answer; DictionaryNotifyAction2).
		/// </summary>
		private Dictionary<string, object> SubmitScore(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			int id = IntField(request, "id");
			TournamentRound round = m_State.Rounds.Find(r => r.Id == id);
			if (round == null || !round.Players.Contains(account.Id))
			{
				return Error(ERR_TOURNAMENTS_YOU_ARE_NOT_PARTICIPATING);
			}
			if (round.Finished)
			{
				return Error(ERR_TOURNAMENTS_TIME_IS_UP);
			}
			if (round.Scores.ContainsKey(account.Id))
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			round.Scores[account.Id] = ArcheryScore(request.Get("score") ?? string.Empty);
			SettleTournaments();
			return Vars(new Dictionary<string, object> { { "score_submitted", true } });
		}

		private static int ArcheryScore(string shots)
		{
			float multiplier = 1f;
			int score = 0;
			int arrows = 20;
			foreach (char shot in shots)
			{
				if (arrows <= 0)
				{
					break;
				}
				int points = shot == '1' ? 100 : shot == '2' ? 50 : shot == '3' ? 20 : 0;
				score += (int)(points * multiplier);
				if (shot == '1')
				{
					multiplier = Math.Min(multiplier + 0.5f, 15f);
				}
				else
				{
					arrows--;
				}
			}
			// The game does not report the miss that used up its last arrow, so one arrow left means none.
			if (shots.Length > 0 && arrows > 1)
			{
				score += (int)(arrows * 50f * multiplier);
			}
			return score;
		}

		/// <summary>
		/// tournament/history/: the rounds this player joined, newest first, as user_tournaments:
		/// [{"tournamentuserhistory": {tid, tournament_type, finish_date, is_finished}}].
		/// </summary>
		private Dictionary<string, object> TournamentHistory(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			List<object> list = new List<object>();
			for (int i = m_State.Rounds.Count - 1; i >= 0; i--)
			{
				TournamentRound round = m_State.Rounds[i];
				if (!round.Players.Contains(request.Account.Id))
				{
					continue;
				}
				Dictionary<string, object> entry = new Dictionary<string, object>
				{
					{ "tid", round.Id },
					{ "tournament_type", round.Kind.Id },
					{ "finish_date", round.EndsAt },
					{ "is_finished", round.Finished ? "1" : "0" }
				};
				list.Add(new Dictionary<string, object> { { "tournamentuserhistory", entry } });
			}
			return Vars(new Dictionary<string, object> { { "user_tournaments", list } });
		}

		/// <summary>
		/// tournament/rating/ (period day, week or month): each player's best score in the rounds of the period,
		/// best first (tournament_rating).
		/// </summary>
		private Dictionary<string, object> TournamentRating(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			int since = Now() - PeriodSeconds(request.Get("period"));
			Dictionary<int, int> best = new Dictionary<int, int>();
			foreach (TournamentRound round in m_State.Rounds)
			{
				if (round.StartedAt < since)
				{
					continue;
				}
				foreach (KeyValuePair<int, int> score in round.Scores)
				{
					if (!best.ContainsKey(score.Key) || best[score.Key] < score.Value)
					{
						best[score.Key] = score.Value;
					}
				}
			}
			List<int> ids = new List<int>(best.Keys);
			ids.Sort((a, b) => best[b] != best[a] ? best[b].CompareTo(best[a]) : a.CompareTo(b));
			List<object> list = new List<object>();
			foreach (int id in ids)
			{
				Account player = m_State.FindById(id);
				list.Add(new Dictionary<string, object>
				{
					{ "tournamentuserhistory", new Dictionary<string, object>
						{
							{ "user_id", id },
							{ "name", player == null ? string.Empty : player.Hero.Name },
							{ "score", best[id] }
						}
					}
				});
			}
			return Vars(new Dictionary<string, object> { { "tournament_rating", list } });
		}

		/// <summary>
		/// Seconds of a rating period: day, week, month; anything else (all) reaches back to the start.
		/// </summary>
		private static int PeriodSeconds(string period)
		{
			switch (period)
			{
				case "day":
					return DAY;
				case "week":
					return 7 * DAY;
				case "month":
					return 30 * DAY;
				default:
					return int.MaxValue / 2;
			}
		}

		/// <summary>
		/// v1/tournament/result/ (id = the round): its kind and its players by place, as tournament_history:
		/// {"type": {type, bet, fee, fee2, fee3}, "list": [{"tournamentuserhistory": {name, user_id, score}}]}.
		/// </summary>
		private Dictionary<string, object> TournamentResult(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			int id = IntField(request, "id");
			TournamentRound round = m_State.Rounds.Find(r => r.Id == id);
			if (round == null)
			{
				return Error(ERR_TOURNAMENTS_YOU_ARE_NOT_PARTICIPATING);
			}
			List<object> list = new List<object>();
			foreach (int player in Standings(round))
			{
				Account account = m_State.FindById(player);
				list.Add(new Dictionary<string, object>
				{
					{ "tournamentuserhistory", new Dictionary<string, object>
						{
							{ "user_id", player },
							{ "name", account == null ? string.Empty : account.Hero.Name },
							{ "score", round.Scores.ContainsKey(player) ? round.Scores[player] : 0 }
						}
					}
				});
			}
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "type", KindTable(round.Kind) },
				{ "list", list }
			};
			return Vars(new Dictionary<string, object> { { "tournament_history", result } });
		}

		#endregion

		#region Chat

		/// <summary>
		/// A chat line as the client's ChatHandler reads it: {"chat": {id, from_id, to_id, created_at, message, extra:
		/// {name_from, name_to, is_system, ban_duration, gift_key, gift_title, mf, mt}}}; a support letter under
		/// "support".
		/// </summary>
		private static Dictionary<string, object> LineTable(ChatLine line, string key)
		{
			Dictionary<string, object> extra = new Dictionary<string, object>
			{
				{ "name_from", line.FromName },
				{ "name_to", line.ToName },
				{ "mf", line.FromModerator ? 1 : 0 },
				{ "mt", line.ToModerator ? 1 : 0 }
			};
			if (line.IsSystem)
			{
				extra.Add("is_system", true);
				extra.Add("ban_duration", line.BanDuration);
			}
			if (line.GiftKey != null)
			{
				extra.Add("gift_key", line.GiftKey);
				extra.Add("gift_title", line.GiftTitle);
			}
			Dictionary<string, object> table = new Dictionary<string, object>
			{
				{ "id", line.Id },
				{ "from_id", line.FromId },
				{ "to_id", line.ToId },
				{ "created_at", line.CreatedAt },
				{ "message", line.Message },
				{ "extra", extra }
			};
			return new Dictionary<string, object> { { key, table } };
		}

		/// <summary>
		/// Whether the account sees the line in the chat window: the public lines (to anyone or addressed to a
		/// player), not the private ones.
		/// </summary>
		private static bool IsPublic(ChatLine line)
		{
			return !line.Private;
		}

		/// <summary>
		/// The account's own lines (from him or to him), the ones he has not cleared, newest first.
		/// </summary>
		private List<ChatLine> OwnLines(Account account)
		{
			List<ChatLine> own = m_State.Chat.FindAll(l => l.Id > account.MessagesClearedTo && (l.FromId == account.Id || l.ToId == account.Id));
			own.Reverse();
			return own;
		}

		/// <summary>
		/// chat_messages as ChatHandler.LoadMessages reads it: the latest public lines (all_messages), a page of the
		/// player's own lines (my_messages; page from 1), total_pages of them and last_update. The lines are sent
		/// newest first (the client turns each list round). Reading them clears the unread count.
		/// </summary>
		private Dictionary<string, object> ChatMessagesTable(Account account, int page)
		{
			List<ChatLine> own = OwnLines(account);
			int pages = Math.Max(1, (own.Count + MESSAGES_PAGE - 1) / MESSAGES_PAGE);
			page = Math.Clamp(page, 1, pages);
			List<object> mine = new List<object>();
			for (int i = (page - 1) * MESSAGES_PAGE; i < own.Count && i < page * MESSAGES_PAGE; i++)
			{
				mine.Add(LineTable(own[i], "chat"));
			}
			List<ChatLine> open = m_State.Chat.FindAll(IsPublic);
			List<object> all = new List<object>();
			for (int i = open.Count - 1; i >= 0 && all.Count < CHAT_LINES; i--)
			{
				all.Add(LineTable(open[i], "chat"));
			}
			account.Unread = 0;
			return new Dictionary<string, object>
			{
				{ "all_messages", all },
				{ "my_messages", mine },
				{ "total_pages", pages },
				{ "last_update", Now() }
			};
		}

		/// <summary>
		/// chat/get_messages/ (page, is_update): the chat's lines (chat_messages; DictionaryDispatchAction) and the
		/// user table with the unread count cleared.
		/// </summary>
		private Dictionary<string, object> ChatMessages(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Dictionary<string, object> lines = ChatMessagesTable(request.Account, IntField(request, "page"));
			return WithUser(request.Account, "chat_messages", lines);
		}

		/// <summary>
		/// chat/get_old_messages/ (id = the oldest line shown): the public lines before it, newest first, as
		/// old_messages beside it (DictionaryDataAction hands the whole answer on).
		/// </summary>
		private Dictionary<string, object> OldChatMessages(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int before = IntField(request, "id");
			List<ChatLine> open = m_State.Chat.FindAll(l => IsPublic(l) && l.Id < before);
			List<object> old = new List<object>();
			for (int i = open.Count - 1; i >= 0 && old.Count < CHAT_LINES; i--)
			{
				old.Add(LineTable(open[i], "chat"));
			}
			return Vars(new Dictionary<string, object> { { "old_messages", old } });
		}

		/// <summary>
		/// chat/post_message/ (message, id_to or name_to for an addressed line, private, page): a line from the
		/// player; a player the chat is closed to gets BANNED_CHAT, an unknown addressee GLOBAL_USER_NOT_FOUND.
		/// Answered with the chat's lines as get_messages.
		/// </summary>
		private Dictionary<string, object> PostChatMessage(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			int now = Now();
			if (account.ChatBannedUntil > now)
			{
				return Error(ERR_BANNED_CHAT);
			}
			string message = (request.Get("message") ?? string.Empty).Trim();
			if (message.Length == 0)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			Account to = null;
			int toId = IntField(request, "id_to");
			string toName = (request.Get("name_to") ?? string.Empty).Trim();
			if (toId > 0)
			{
				to = m_State.FindById(toId);
			}
			else if (toName.Length > 0)
			{
				to = m_State.FindByName(toName);
			}
			if ((toId > 0 || toName.Length > 0) && (to == null || !to.Hero.Created))
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			ChatLine line = new ChatLine
			{
				FromId = account.Id,
				FromName = account.Hero.Name,
				FromModerator = GameState.IsModerator(account),
				CreatedAt = now,
				Message = message.Length > 256 ? message.Substring(0, 256) : message,
				Private = to != null && request.Get("private") == "1"
			};
			if (to != null)
			{
				line.ToId = to.Id;
				line.ToName = to.Hero.Name;
				line.ToModerator = GameState.IsModerator(to);
				if (to != account && !to.Ignored.Contains(account.Id))
				{
					to.Unread++;
				}
			}
			m_State.AddChatLine(line);
			return WithUser(account, "chat_messages", ChatMessagesTable(account, IntField(request, "page")));
		}

		/// <summary>
		/// chat/clear_all_messages: clears the player's messages window (his lines up to now); answered with the
		/// user table (the packet's model current_user).
		/// </summary>
		private Dictionary<string, object> ClearMessages(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.MessagesClearedTo = m_State.NextLineId() - 1;
			request.Account.Unread = 0;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// chat/get_ignored_list/ (page from 1, or per_page for the whole list): ignore_list {"list":
		/// [{"chatignoreduser": {ignored_id, ignored_name}}], "total_pages"} (DictionaryResultAction).
		/// </summary>
		private Dictionary<string, object> IgnoredList(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<int> ignored = request.Account.Ignored;
			int perPage = request.Get("per_page") != null ? Math.Max(1, IntField(request, "per_page")) : LIST_PAGE;
			int pages = Math.Max(1, (ignored.Count + perPage - 1) / perPage);
			int page = Math.Clamp(IntField(request, "page"), 1, pages);
			List<object> list = new List<object>();
			for (int i = (page - 1) * perPage; i < ignored.Count && i < page * perPage; i++)
			{
				Account other = m_State.FindById(ignored[i]);
				list.Add(new Dictionary<string, object>
				{
					{ "chatignoreduser", new Dictionary<string, object>
						{
							{ "ignored_id", ignored[i] },
							{ "ignored_name", other == null ? string.Empty : other.Hero.Name }
						}
					}
				});
			}
			Dictionary<string, object> result = new Dictionary<string, object> { { "list", list }, { "total_pages", pages } };
			return Vars(new Dictionary<string, object> { { "ignore_list", result } });
		}

		/// <summary>
		/// chat/add_to_ignore/ (ignored_id): puts the player on the ignore list (CHAT_IGNORE_USER_NOT_EXISTS for no
		/// such player, CHAT_IGNORE_USER_ALREADY_IN_LIST); answered with the user table.
		/// </summary>
		private Dictionary<string, object> AddToIgnore(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int id = IntField(request, "ignored_id");
			Account other = m_State.FindById(id);
			if (other == null || !other.Hero.Created || other == request.Account)
			{
				return Error(ERR_CHAT_IGNORE_USER_NOT_EXISTS);
			}
			if (request.Account.Ignored.Contains(id))
			{
				return Error(ERR_CHAT_IGNORE_USER_ALREADY_IN_LIST);
			}
			request.Account.Ignored.Add(id);
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// chat/del_from_ignore/ (ignored_id): takes the player off the ignore list; answered with the user table.
		/// </summary>
		private Dictionary<string, object> RemoveFromIgnore(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			request.Account.Ignored.Remove(IntField(request, "ignored_id"));
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// chat/ban/ (message_id): a moderator closes the chat for an hour to the author of the line; the chat
		/// shows a system line of it. Answered with the user table (BanChatUserPacket's callback is called always).
		/// </summary>
		private Dictionary<string, object> BanChatUser(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account moderator = request.Account;
			if (!GameState.IsModerator(moderator))
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			int id = IntField(request, "message_id");
			ChatLine line = m_State.Chat.Find(l => l.Id == id);
			Account author = line == null ? null : m_State.FindById(line.FromId);
			if (author == null || line.IsSystem)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			int now = Now();
			author.ChatBannedUntil = now + BAN_SECONDS;
			m_State.AddChatLine(new ChatLine
			{
				FromId = moderator.Id,
				FromName = moderator.Hero.Name,
				FromModerator = true,
				ToId = author.Id,
				ToName = author.Hero.Name,
				CreatedAt = now,
				IsSystem = true,
				BanDuration = BAN_SECONDS
			});
			return CurrentUser(moderator);
		}

		/// <summary>
		/// player/users_in_location/: the players online whose screen is the chat, as list: [{"user": {name, race,
		/// gender, moder}}] (ListRaiseAction).
		/// </summary>
		private Dictionary<string, object> UsersInLocation(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<object> list = new List<object>();
			foreach (Account account in m_State.Online)
			{
				if (account.Hero.ScreenId == SCREEN_CHAT || account == request.Account)
				{
					list.Add(new Dictionary<string, object>
					{
						{ "user", new Dictionary<string, object>
							{
								{ "id", account.Id },
								{ "name", account.Hero.Name },
								{ "race", account.Hero.Race },
								{ "gender", account.Hero.Gender },
								{ "moder", GameState.IsModerator(account) }
							}
						}
					});
				}
			}
			return Vars(new Dictionary<string, object> { { "list", list } });
		}

		#endregion

		#region Support

		/// <summary>
		/// feedback/get_messages/: the player's letters to support and their answers, newest first, as feedback:
		/// [{"support": line}] (ListHandlerAction).
		/// </summary>
		private Dictionary<string, object> SupportLetters(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<object> list = new List<object>();
			for (int i = request.Account.Support.Count - 1; i >= 0; i--)
			{
				list.Add(LineTable(request.Account.Support[i], "support"));
			}
			return Vars(new Dictionary<string, object> { { "feedback", list } });
		}

		/// <summary>
		/// feedback/post_message/ (message, client_version): a letter to support (at most SUPPORT_PER_DAY a day:
		/// SUPPORT_LIMIT). The stand-in's support reads its letters in the server's log. Answered with the user
		/// table.
		/// </summary>
		private Dictionary<string, object> PostSupportLetter(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			string message = (request.Get("message") ?? string.Empty).Trim();
			if (message.Length == 0)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			int now = Now();
			if (account.Support.FindAll(l => l.FromId == account.Id && l.CreatedAt > now - DAY).Count >= SUPPORT_PER_DAY)
			{
				return Error(ERR_SUPPORT_LIMIT);
			}
			account.Support.Add(new ChatLine
			{
				Id = m_State.NextLineId(),
				FromId = account.Id,
				FromName = account.Hero.Name,
				ToName = "Support",
				CreatedAt = now,
				Message = message.Length > 4096 ? message.Substring(0, 4096) : message
			});
			Console.WriteLine("  letter to support from " + account.Hero.Name + " (client " + request.Get("client_version") + "): " + message);
			return CurrentUser(account);
		}

		#endregion

		#region Who is online

		/// <summary>
		/// info_board/users_online/ (page from 1): the heroes online, LIST_PAGE a page, as online: {"list":
		/// [{"user": {id, name, level}}], "total_pages"} (DictionaryEventAction2), and their number at the top
		/// level as users_online (the HUD shows it).
		/// </summary>
		private Dictionary<string, object> UsersOnline(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			List<Account> online = m_State.Online;
			int pages = Math.Max(1, (online.Count + LIST_PAGE - 1) / LIST_PAGE);
			int page = Math.Clamp(IntField(request, "page"), 1, pages);
			List<object> list = new List<object>();
			for (int i = (page - 1) * LIST_PAGE; i < online.Count && i < page * LIST_PAGE; i++)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "user", new Dictionary<string, object>
						{
							{ "id", online[i].Id },
							{ "name", online[i].Hero.Name },
							{ "level", online[i].Hero.Level }
						}
					}
				});
			}
			Dictionary<string, object> answer = Vars(new Dictionary<string, object>
			{
				{ "online", new Dictionary<string, object> { { "list", list }, { "total_pages", pages } } }
			});
			answer.Add("users_online", online.Count);
			return answer;
		}

		#endregion

		#region Info board

		/// <summary>
		/// The board's events of an account, newest first, as the client's FillEvents reads them:
		/// [{"event": {id, kind, created_at, ...}}]. The first look at the board finds the game's welcome.
		/// </summary>
		private List<object> BoardEvents(Account account)
		{
			if (!account.Board.Exists(e => (int)e["kind"] == KIND_GAME_WELLCOME))
			{
				Dictionary<string, object> welcome = m_State.AddBoardEvent(account, KIND_GAME_WELLCOME, Now(),
					new Dictionary<string, object> { { "user_id", account.Id } });
				account.Board.Remove(welcome);
				account.Board.Insert(0, welcome);
			}
			List<object> list = new List<object>();
			for (int i = account.Board.Count - 1; i >= 0; i--)
			{
				list.Add(new Dictionary<string, object> { { "event", new Dictionary<string, object>(account.Board[i]) } });
			}
			return list;
		}

		/// <summary>
		/// info_board/user_events/: the player's events (model events; TargetedEventAction).
		/// </summary>
		private Dictionary<string, object> UserEvents(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			SettleTournaments();
			return Vars(new Dictionary<string, object> { { "events", BoardEvents(request.Account) } });
		}

		/// <summary>
		/// info_board/friend_events/ (id): a friend's events, as friend_events (ListEventAction2); only a confirmed
		/// friend's.
		/// </summary>
		private Dictionary<string, object> FriendEvents(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int id = IntField(request, "id");
			Friendship friendship = m_State.FindFriendship(request.Account.Id, id);
			Account friend = m_State.FindById(id);
			if (friendship == null || !friendship.Confirmed || friend == null)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			return Vars(new Dictionary<string, object> { { "friend_events", BoardEvents(friend) } });
		}

		/// <summary>
		/// The news of the stand-in: what happened on this server that every player may read (the ends of the
		/// archery tournaments), newest first.
		/// </summary>
		private List<Dictionary<string, object>> News()
		{
			List<Dictionary<string, object>> news = new List<Dictionary<string, object>>();
			foreach (TournamentRound round in m_State.Rounds)
			{
				if (!round.Finished)
				{
					continue;
				}
				List<int> places = Standings(round);
				Account winner = places.Count > 0 && round.Scores.ContainsKey(places[0]) ? m_State.FindById(places[0]) : null;
				string text = "Archery tournament #" + round.Id + " is over: " + (winner == null
					? "nobody shot."
					: winner.Hero.Name + " won with " + round.Scores[places[0]] + " points.");
				news.Insert(0, new Dictionary<string, object>
				{
					{ "id", round.Id },
					{ "icon", "ib_fairboy" },
					{ "created_at", round.EndsAt },
					{ "title", "Archery tournament #" + round.Id },
					{ "short_description", text },
					{ "long_description", text }
				});
			}
			return news;
		}

		/// <summary>
		/// news/index/: news_list: [{"news": {id, icon, created_at, short_description}}] (ListTargetedAction).
		/// </summary>
		private Dictionary<string, object> NewsIndex(Request request)
		{
			SettleTournaments();
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> item in News())
			{
				list.Add(new Dictionary<string, object> { { "news", item } });
			}
			return Vars(new Dictionary<string, object> { { "news_list", list } });
		}

		/// <summary>
		/// news/get_news/ (id): the whole item as inf_news {title, short_description, long_description, icon}
		/// (MessageDialog).
		/// </summary>
		private Dictionary<string, object> GetNews(Request request)
		{
			int id = IntField(request, "id");
			Dictionary<string, object> item = News().Find(n => (int)n["id"] == id);
			if (item == null)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			return Vars(new Dictionary<string, object> { { "inf_news", item } });
		}

		/// <summary>
		/// The sum of a statistic of the account over the period (day, week, month; anything else: all).
		/// </summary>
		private static int StatisticSum(Account account, string key, string period)
		{
			int since = Now() - PeriodSeconds(period);
			int sum = 0;
			foreach (Statistic statistic in account.Statistics)
			{
				if (statistic.Key == key && statistic.Time >= since)
				{
					sum += statistic.Amount;
				}
			}
			return sum;
		}

		/// <summary>
		/// A rating: the heroes (those of the player's level only when by_level is 1) by their points, best first,
		/// LIST_PAGE a page: {"rating": [{position, user_id, user_name, points}], "total_pages", "user_place":
		/// {position, page}} under the model's key (DictionaryEventAction2).
		/// </summary>
		private Dictionary<string, object> Rating(Request request, string key, Func<Account, long> points, Func<Account, int> shown)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account me = request.Account;
			List<Account> heroes = m_State.Heroes;
			if (request.Get("by_level") == "1")
			{
				heroes = heroes.FindAll(a => a.Hero.Level == me.Hero.Level);
			}
			heroes.Sort((a, b) => points(b) != points(a) ? points(b).CompareTo(points(a)) : a.Id.CompareTo(b.Id));
			int pages = Math.Max(1, (heroes.Count + LIST_PAGE - 1) / LIST_PAGE);
			int page = Math.Clamp(IntField(request, "page"), 1, pages);
			List<object> rating = new List<object>();
			for (int i = (page - 1) * LIST_PAGE; i < heroes.Count && i < page * LIST_PAGE; i++)
			{
				rating.Add(new Dictionary<string, object>
				{
					{ "position", i + 1 },
					{ "user_id", heroes[i].Id },
					{ "user_name", heroes[i].Hero.Name },
					{ "points", shown(heroes[i]) }
				});
			}
			Dictionary<string, object> result = new Dictionary<string, object> { { "rating", rating }, { "total_pages", pages } };
			int place = heroes.IndexOf(me);
			if (place >= 0)
			{
				result.Add("user_place", new Dictionary<string, object> { { "position", place + 1 }, { "page", place / LIST_PAGE + 1 } });
			}
			return Vars(new Dictionary<string, object> { { key, result } });
		}

		/// <summary>
		/// info_board/rating_by_level/ (page, by_level): by level, then experience.
		/// </summary>
		private Dictionary<string, object> RatingByLevel(Request request)
		{
			return Rating(request, "rating_by_level", a => (long)a.Hero.Level * int.MaxValue + a.Hero.Experience, a => a.Hero.Level);
		}

		/// <summary>
		/// info_board/rating_by_money/ (period, page, by_level): by the gold won in the period.
		/// </summary>
		private Dictionary<string, object> RatingByMoney(Request request)
		{
			string period = request.Get("period");
			return Rating(request, "rating_by_money", a => StatisticSum(a, "money1_won", period), a => StatisticSum(a, "money1_won", period));
		}

		/// <summary>
		/// info_board/rating_by_wins/ (period, page, by_level): by the fights won in the period.
		/// </summary>
		private Dictionary<string, object> RatingByWins(Request request)
		{
			string period = request.Get("period");
			return Rating(request, "rating_by_wins", a => StatisticSum(a, "wins_count", period), a => StatisticSum(a, "wins_count", period));
		}

		// The statistics the info board shows (EStatistics).
		private static readonly string[] m_StatisticKeys =
		{
			"quest_spend_minutes", "guard_spend_minutes", "shrooms_cave_spend_minutes", "fight_spend_minutes", "wins_count",
			"looses_count", "money1_won", "money1_lost", "quest_ern_money1", "guard_ern_money1", "golden_mine_ern_money1",
			"money2_won", "money2_lost", "collect_money2"
		};

		/// <summary>
		/// info_board/statistics/ (period) and player/statistics/ (all time): the player's statistics summed over
		/// the period, as user_statistic {name: amount} (DictionaryRaiseAction).
		/// </summary>
		private Dictionary<string, object> Statistics(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string period = request.Get("period") ?? "all";
			Dictionary<string, object> statistics = new Dictionary<string, object>();
			foreach (string key in m_StatisticKeys)
			{
				statistics.Add(key, StatisticSum(request.Account, key, period));
			}
			return Vars(new Dictionary<string, object> { { "user_statistic", statistics } });
		}

		#endregion

		#region Friends

		/// <summary>
		/// player/friends/ (page from 1; 0 for the first): the player's friendships, the asked and the confirmed
		/// ones, LIST_PAGE a page, as friends_list {"list": [{user_id, user_id1, confirmed, name, level, gender,
		/// race, body}], "total_entries", "total_pages", "current_page"} (FriendsListResponse); the friend is the
		/// id that is not the player's.
		/// </summary>
		private Dictionary<string, object> FriendsList(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			int me = request.Account.Id;
			List<Friendship> mine = m_State.Friendships.FindAll(f => f.From == me || f.To == me);
			int pages = Math.Max(1, (mine.Count + LIST_PAGE - 1) / LIST_PAGE);
			int page = Math.Clamp(IntField(request, "page"), 1, pages);
			List<object> list = new List<object>();
			for (int i = (page - 1) * LIST_PAGE; i < mine.Count && i < page * LIST_PAGE; i++)
			{
				Friendship friendship = mine[i];
				Account friend = m_State.FindById(friendship.From == me ? friendship.To : friendship.From);
				if (friend == null)
				{
					continue;
				}
				list.Add(new Dictionary<string, object>
				{
					{ "user_id", friendship.From },
					{ "user_id1", friendship.To },
					{ "confirmed", friendship.Confirmed ? "1" : "0" },
					{ "name", friend.Hero.Name },
					{ "level", friend.Hero.Level },
					{ "gender", friend.Hero.Gender },
					{ "race", friend.Hero.Race },
					{ "body", friend.Hero.Body }
				});
			}
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "list", list },
				{ "total_entries", mine.Count },
				{ "total_pages", pages },
				{ "current_page", page }
			};
			return Vars(new Dictionary<string, object> { { "friends_list", result } });
		}

		/// <summary>
		/// player/send_friendship/ (to = an id, or to_name): asks the player to be friends; he finds the request on
		/// his info board and among his friends. FRIENDSHIP_REQUEST_ALREADY_SENT, FRIENDSHIP_REQUEST_ALREADY_FRIENDS
		/// and GLOBAL_USER_NOT_FOUND. Answered with the user table.
		/// </summary>
		private Dictionary<string, object> SendFriendship(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account me = request.Account;
			Account other = request.Get("to") != null ? m_State.FindById(IntField(request, "to")) : m_State.FindByName((request.Get("to_name") ?? string.Empty).Trim());
			if (other == null || !other.Hero.Created || other == me)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			Friendship friendship = m_State.FindFriendship(me.Id, other.Id);
			if (friendship != null)
			{
				return Error(friendship.Confirmed ? ERR_FRIENDSHIP_REQUEST_ALREADY_FRIENDS : ERR_FRIENDSHIP_REQUEST_ALREADY_SENT);
			}
			m_State.Friendships.Add(new Friendship { From = me.Id, To = other.Id });
			m_State.AddBoardEvent(other, KIND_FRIENDSHIP_REQUEST, Now(), new Dictionary<string, object>
			{
				{ "user_id", other.Id },
				{ "opponent_id", me.Id },
				{ "user_name", me.Hero.Name }
			});
			return CurrentUser(me);
		}

		/// <summary>
		/// player/confirm_friendship/ (from): the asked player confirms a request; the asker finds it on his info
		/// board. Answered with the user table.
		/// </summary>
		private Dictionary<string, object> ConfirmFriendship(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account me = request.Account;
			int from = IntField(request, "from");
			Friendship friendship = m_State.Friendships.Find(f => f.From == from && f.To == me.Id && !f.Confirmed);
			Account asker = m_State.FindById(from);
			if (friendship == null || asker == null)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			friendship.Confirmed = true;
			m_State.AddBoardEvent(asker, KIND_FRIENDSHIP_CONFIRMED, Now(), new Dictionary<string, object>
			{
				{ "user_id", asker.Id },
				{ "opponent_id", me.Id },
				{ "user_name", me.Hero.Name }
			});
			return CurrentUser(me);
		}

		/// <summary>
		/// player/delete_friendship/ (with): ends a friendship or a request, either side's; the other finds it on
		/// his info board. Answered with the user table.
		/// </summary>
		private Dictionary<string, object> DeleteFriendship(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account me = request.Account;
			int with = IntField(request, "with");
			Friendship friendship = m_State.FindFriendship(me.Id, with);
			Account other = m_State.FindById(with);
			if (friendship == null || other == null)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			m_State.Friendships.Remove(friendship);
			m_State.AddBoardEvent(other, KIND_FRIENDSHIP_CANCELED, Now(), new Dictionary<string, object>
			{
				{ "user_id", other.Id },
				{ "opponent_id", me.Id },
				{ "user_name", me.Hero.Name }
			});
			return CurrentUser(me);
		}

		#endregion

		#region Gifts

		/// <summary>
		/// The gifts the merchant sells (in v2/shop/items/, category gifts): keys with g_ (Item.FromJson marks them
		/// as gifts), their title's locale id, their price in shrooms and how many hours a gift shows.
		/// </summary>
		private static List<KeyValuePair<string, Dictionary<string, object>>> GiftStock()
		{
			List<KeyValuePair<string, Dictionary<string, object>>> stock = new List<KeyValuePair<string, Dictionary<string, object>>>();
			object[][] gifts =
			{
				new object[] { 101, "g_rose", 50720, 1, 1, 24 },
				new object[] { 102, "g_cake", 50721, 2, 1, 48 },
				new object[] { 103, "g_crown", 50722, 5, 5, 72 }
			};
			foreach (object[] gift in gifts)
			{
				Dictionary<string, object> item = new Dictionary<string, object>
				{
					{ "id", gift[0] },
					{ "key", gift[1] },
					{ "title", gift[2] },
					{ "price", new Dictionary<string, object> { { "money2", gift[3] } } },
					{ "required_level", gift[4] },
					{ "active_hours", gift[5] }
				};
				stock.Add(new KeyValuePair<string, Dictionary<string, object>>("gifts", item));
			}
			return stock;
		}

		/// <summary>
		/// shop/send_gift/ (to_id, key, message, private "True"/"False"): buys the gift for its price in shrooms
		/// and gives it to the player (his gifts, player/gifts/, show it till it wears off); he finds it on his info
		/// board, and the chat tells of it unless it is private. send_gift: true, with the user table
		/// (BoolNotifyAction).
		/// </summary>
		private Dictionary<string, object> SendGift(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account me = request.Account;
			Account to = m_State.FindById(IntField(request, "to_id"));
			if (to == null || !to.Hero.Created)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			Dictionary<string, object> gift = GiftStock().Find(g => (string)g.Value["key"] == request.Get("key")).Value;
			if (gift == null)
			{
				return Error(ServerError.GLOBAL_SERVER_ERROR);
			}
			int price = (int)((Dictionary<string, object>)gift["price"])["money2"];
			if (me.Hero.Money2 < price)
			{
				return Error(ERR_NOT_ENOUGH_MONEY2);
			}
			me.Hero.Money2 -= price;
			int now = Now();
			string message = (request.Get("message") ?? string.Empty).Trim();
			bool hidden = string.Equals(request.Get("private"), "True", StringComparison.OrdinalIgnoreCase);
			Dictionary<string, object> given = new Dictionary<string, object>(gift)
			{
				["id"] = m_State.NextGiftId(),
				["created_at"] = now,
				["active_till"] = now + (int)gift["active_hours"] * 3600,
				["from_user"] = me.Hero.Name,
				["message"] = message
			};
			given.Remove("price");
			to.Hero.Gifts.Add(given);
			m_State.AddBoardEvent(to, KIND_GIFT, now, new Dictionary<string, object>
			{
				{ "user_id", to.Id },
				{ "from", me.Hero.Name },
				{ "from_id", me.Id }
			});
			if (!hidden)
			{
				m_State.AddChatLine(new ChatLine
				{
					FromId = me.Id,
					FromName = me.Hero.Name,
					ToId = to.Id,
					ToName = to.Hero.Name,
					CreatedAt = now,
					Message = message,
					GiftKey = (string)gift["key"],
					GiftTitle = (int)gift["title"]
				});
			}
			return WithUser(me, "send_gift", true);
		}

		#endregion
	}
}
