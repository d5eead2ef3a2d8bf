// Stand-in for the game's server: the state of the hero and village jobs (buildings bought for a time).
using System;
using System.Collections.Generic;

namespace GameServer
{
	internal partial class Character
	{
		// Building key -> Unix time its level runs out (the treasuries are bought for a duration).
		internal Dictionary<string, int> ActiveTill = new Dictionary<string, int>();
	}

	internal partial class GameState
	{
		private int m_LastHeroItemId;

		/// <summary>
		/// A new id for an item a hero gets (ids of the hero and village jobs count from 100000).
		/// </summary>
		internal int NewHeroItemId()
		{
			return 100000 + ++m_LastHeroItemId;
		}

		/// <summary>
		/// The shop keys of the items a new hero starts with in the bag: none, or the comma-separated list in the
		/// environment variable GAMESERVER_START_ITEMS (a tester's setting, to have gear to put on at once).
		/// </summary>
		internal string[] StartItems
		{
			get
			{
				string keys = Environment.GetEnvironmentVariable("GAMESERVER_START_ITEMS");
				return string.IsNullOrEmpty(keys) ? new string[0] : keys.Split(',');
			}
		}

		/// <summary>
		/// A new hero's life, of the most 100: 100, or the number in the environment variable GAMESERVER_START_LIFE (a
		/// tester's setting, to have a hurt hero to heal).
		/// </summary>
		internal int StartLife
		{
			get
			{
				int life;
				return int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_START_LIFE"), out life) && life > 0 && life < 100 ? life : 100;
			}
		}

		/// <summary>
		/// The seconds of an hour in the buildings' durations: 3600, or the number in the environment variable
		/// GAMESERVER_HOUR_SECONDS (a tester's setting, to see a treasury run out).
		/// </summary>
		internal int HourSeconds
		{
			get
			{
				int seconds;
				return int.TryParse(Environment.GetEnvironmentVariable("GAMESERVER_HOUR_SECONDS"), out seconds) && seconds > 0 ? seconds : 3600;
			}
		}
	}
}
