// Stand-in for the game's server: the state of the fighting and tavern jobs (arena and zombies, oracle, guard duty,
// dragon raid, tavern, quests and their mini-games, slot machine).
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Error codes of these jobs (the client's ServerErrorCode).
	/// </summary>
	internal static class FightError
	{
		internal const int GLOBAL_NOT_ENOUGH_MONEY1 = 10000;
		internal const int GLOBAL_NOT_ENOUGH_MONEY2 = 10001;
		internal const int GLOBAL_CANT_FIND_OPPONENT = 10011;
		internal const int GLOBAL_IN_ACTIVITY = 10012;
		internal const int GUARD_USE_TIME_MORE_THAN_AVAILABLE = 12500;
		internal const int ACTIVITY_IN_GUARD_ACTIVITY = 12501;
		internal const int ACTIVITY_GUARD_CANT_GO_GUARD_LESS_THAN_ONE_HOUR = 12502;
		internal const int ACTIVITY_QUEST_NOT_ENOUGH_ENERGY = 12520;
		internal const int ACTIVITY_QUEST_ALREADY_QUEST = 12521;
		internal const int ACTIVITY_QUEST_NOT_ENOUGH_HEALTH = 12522;
		internal const int ACTIVITY_BARTENDER_HAVE_MAX_ENERGY = 12525;
		internal const int ACTIVITY_IN_FIGHT_ACTIVITY = 12530;
		internal const int ACTIVITY_IN_SLOT_MACHINE_ACTIVITY = 12540;
		internal const int FIGHT_NOT_ENOUGH_HEALTH = 13002;
		internal const int FIGHT_OPPONENT_IN_ACTIVITY = 13008;
		internal const int FIGHT_CANT_FIGHT_NO_FIGHTS = 13010;
		internal const int FIGHT_LOG_IS_NOT_FOUND = 13012;
	}

	internal partial class Character
	{
		// A hero the stand-in keeps in the arena so that a lone player finds opponents; it has no login.
		internal bool Resident;
		// The opponent the last arena search found: an account id, or the zombie table (race 4) when it was one.
		internal int FoundOpponent;
		internal Dictionary<string, object> FoundZombie;
		// The fight cooldown (Unix seconds when it ends, and its length).
		internal int FightEnd;
		internal int FightLength;
		// Guard duty: when the shift ends, its length and hours; the hours taken on the day DutyDay (days since 1970).
		internal int GuardEnd;
		internal int GuardLength;
		internal int GuardHours;
		internal int GuardDay;
		internal int GuardHoursToday;
		// The quest under way: its number in the tavern's list + 1 (0 for none), when it ends and its length; the
		// mini-game's reward won for it (the reward's key and value).
		internal int Quest;
		internal int QuestEnd;
		internal int QuestLength;
		internal string QuestBonus;
		internal int QuestBonusValue;
		internal bool QuestMiniGamePlayed;
		// The shuffled layout of each quest's puzzle (by its number in the list), kept until that quest ends.
		internal Dictionary<int, string> PuzzleGrids = new Dictionary<int, string>();
		// The slot machine's win not yet taken (gold or shrooms, as bet), which double-or-nothing can double.
		internal int SlotWin;
		internal bool SlotWinShrooms;
	}

	internal partial class GameState
	{
		// Every fight fought, by id (the fight_log as it was sent), for v1/fight/get_log/.
		internal readonly Dictionary<int, Dictionary<string, object>> FightLogs = new Dictionary<int, Dictionary<string, object>>();
		// The slot machine's jackpots (gold and shrooms): every bet adds to them, three artifacts take them.
		internal int SlotJackpotGold = 500;
		internal int SlotJackpotShrooms = 20;

		/// <summary>
		/// A created hero other than the seeker's, by name (without case).
		/// </summary>
		internal Account FindHeroByName(string name, Account seeker)
		{
			return m_Accounts.Find(a => a != seeker && a.Hero.Created && string.Equals(a.Hero.Name, name, System.StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A created hero other than the seeker's with a level in min..max, drawn at random; null when there is none.
		/// </summary>
		internal Account FindOpponent(Account seeker, int min, int max, System.Random random)
		{
			List<Account> found = m_Accounts.FindAll(a => a != seeker && a.Hero.Created && a.Hero.Level >= min && a.Hero.Level <= max);
			return found.Count == 0 ? null : found[random.Next(found.Count)];
		}
	}
}
