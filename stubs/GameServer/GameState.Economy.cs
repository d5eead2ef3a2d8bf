// Stand-in for the game's server: the state of the economy jobs (shroom cave, alchemy, merchant, market, shrooms
// dealer, storage, forge).
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Error codes of the economy's commands (ServerErrorCode in the client).
	/// </summary>
	internal static class EconomyError
	{
		internal const int INVALID_PARAMETRS = 1;
		internal const int GLOBAL_NOT_ENOUGH_MONEY1 = 10000;
		internal const int GLOBAL_NOT_ENOUGH_MONEY2 = 10001;
		internal const int GLOBAL_IN_ACTIVITY = 10012;
		internal const int ACTIVITY_SHROOMS_CAVE_LOW_LEVEL = 12510;
		internal const int ACTIVITY_QUEST_NOT_ENOUGH_ENERGY = 12520;
		internal const int GLOBAL_NOT_ENOUGH_MONEY3 = 10014;
		internal const int USER_ALREADY_HAVE_REFERER = 11100;
		internal const int NO_REFERER_WITH_THIS_INVITE_CODE = 11101;
		internal const int INVITE_CODE_CANT_BE_BLANK = 11102;
		internal const int SHOP_THING_DONT_HAVE_ITEM = 12002;
		internal const int SHOP_THING_CANT_BUY = 12014;
		internal const int ACTIVITY_MATCH3_HAS_NO_ESSENCE = 12550;
		internal const int ACTIVITY_MATCH3_LOW_LEVEL = 12551;
		internal const int ITEM_ALREADY_TODO = 13500;
		internal const int MARKET_ALREADY_IN_MARKET = 13500;
		internal const int MARKET_YOU_CANT_SELL_THIS_ITEM = 13501;
		internal const int MARKET_CANT_TAKE_OFF = 13502;
		internal const int MARKET_PRICE_CANT_BE_NULL = 13504;
		internal const int MARKET_LOWER_THEN_MIN_PRICE = 13505;
		internal const int MARKET_ITEM_NOT_FOUND = 13507;
	}

	internal partial class Character
	{
		// The shroom cave run under way: its number (1..3, 0 for none), when it ends (Unix seconds) and how long it
		// lasts.
		internal int CaveRun;
		internal int CaveEnd;
		internal int CaveLength;
		// Draws the merchant's goods anew once the hero has paid for new goods (0: the plain catalogue).
		internal int ShopSeed;
		// The field of the alchemy game under way (the elements each column gets), kept to play its moves again.
		internal string[] AlchemyField;
		// The recipe books the hero has bought (magic_book: 0 to 3).
		internal int MagicBook;
		// The item at the forger's (null: none) and when its next level is done (Unix seconds).
		internal Dictionary<string, object> ExtendingItem;
		internal int ExtendEnd;
	}

	internal partial class Account
	{
		// The player whose invite code this one entered (0: none).
		internal int RefererId;
	}

	/// <summary>
	/// Goods on the player market: the seller (null for the market's own trader), the item and its price in gold
	/// or shrooms.
	/// </summary>
	internal class MarketLot
	{
		internal int Id;
		internal Account Seller;
		internal Dictionary<string, object> Item;
		internal int Money1;
		internal int Money2;
	}

	internal partial class GameState
	{
		private List<MarketLot> m_MarketLots;
		private int m_LastLotId;

		/// <summary>
		/// The lots on the market. The market opens with some ingredients of its own trader, so that there is
		/// something to buy before players sell.
		/// </summary>
		internal List<MarketLot> MarketLots
		{
			get
			{
				if (m_MarketLots == null)
				{
					m_MarketLots = new List<MarketLot>();
					string[] keys = { "i_001", "i_002", "i_003", "i_004" };
					for (int i = 0; i < keys.Length; i++)
					{
						Dictionary<string, object> item = new Dictionary<string, object> { { "key", keys[i] } };
						m_MarketLots.Add(new MarketLot { Id = NextLotId(), Item = item, Money1 = 10 + 5 * i });
						m_MarketLots.Add(new MarketLot { Id = NextLotId(), Item = item, Money2 = 1 + i });
					}
				}
				return m_MarketLots;
			}
		}

		internal int NextLotId()
		{
			return ++m_LastLotId;
		}

		internal Account FindByInviteCode(string code)
		{
			return m_Accounts.Find(a => string.Equals(Handlers.InviteCode(a), code, System.StringComparison.OrdinalIgnoreCase));
		}
	}
}
