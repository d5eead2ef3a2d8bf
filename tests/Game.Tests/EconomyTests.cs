// The economy jobs (shroom cave, alchemy, merchant, market, shrooms dealer, storage, forge), each played from the
// village through the Player's own commands against the server stand-in.
using System;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EconomyTests
	{
		/// <summary>
		/// A session whose new hero starts at the level (the server stand-in's GAMESERVER_START_LEVEL), in the village.
		/// </summary>
		private static GameSession EnterVillage(int level)
		{
			GameSession game = new GameSession("GAMESERVER_START_LEVEL", level.ToString());
			game.EnterVillageAsNewGuest();
			return game;
		}

		private static string Text(string path)
		{
			return PlayerScene.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Closes the wheel of fortune's daily offer, which holds back the event dialogs while it is open.
		/// </summary>
		private static void CloseWheelOffer(GameSession game)
		{
			if (PlayerScene.Find("dlg_147/Buttons/Button1") != null)
			{
				game.Run("click dlg_147/Buttons/Button1");
			}
		}

		[Fact]
		public void ShroomCaveRunBringsShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(5))
			{
				game.Run("click Cave");
				game.WaitFor("the cave", () => PlayerScene.Find("BtnMining") != null);
				game.Run("click BtnMining");
				game.WaitFor("the runs", () => PlayerScene.Find("dlg/Runs/Btn3") != null);
				Assert.Equal("Deep run: 60 gold", Text("dlg/Runs/Btn3/Label"));
				game.Run("click dlg/Runs/Btn3");
				game.WaitFor("the mine", () => PlayerScene.Find("shroomsmine/Progress") != null);
				Assert.Equal("40", Text("HudObjectName/Hud/Gold/Label"));

				// The run lasts 15 seconds; at its end the timer's request brings the find.
				game.WaitFor("the run's end", () => PlayerScene.Find("shroomsmine") == null);
				CloseWheelOffer(game);
				game.WaitFor("the find", () => PlayerScene.Find("dlg_25/Description") != null && Text("dlg_25/Description").Length > 0);
				Assert.Equal("Your miners are back with shrooms.", Text("dlg_25/Description"));
				Assert.Equal("18", Text("HudObjectName/Hud/Shrooms/Label"));
				Assert.Contains("POST shrooms_cave/start/", game.ServerLog());
			}
		}

		[Fact]
		public void CaveActivitiesNeedLevels()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.Run("click Cave");
				game.WaitFor("the cave", () => PlayerScene.Find("BtnMining") != null);
				game.Run("click BtnMining");
				game.WaitFor("the miners' notice", () => PlayerScene.Find("dlg_132/Buttons/Button0") != null);
				Assert.Null(PlayerScene.Find("dlg/Runs"));
				game.Run("click dlg_132/Buttons/Button0");
				game.Run("click BtnAlchemy");
				game.WaitFor("the alchemy notice", () => PlayerScene.Find("dlg_202") != null);
				Assert.Null(PlayerScene.Find("GetAlchemyRoom"));
			}
		}

		/// <summary>
		/// From the village to the alchemy room (level 7), through the cave.
		/// </summary>
		private static void EnterAlchemyRoom(GameSession game)
		{
			game.Run("click Cave");
			game.WaitFor("the cave", () => PlayerScene.Find("BtnAlchemy") != null);
			game.Run("click BtnAlchemy");
			game.WaitFor("the alchemy room", () => PlayerScene.Find("GetAlchemyRoom/BtnCauldron") != null);
		}

		[Fact]
		public void AlchemyRoomLeadsToTheDesksAndBack()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(7))
			{
				EnterAlchemyRoom(game);
				// The room asks for the hero's items (its essences and ingredients).
				game.WaitFor("the items", () => game.ServerLog().LastIndexOf("POST v1/player/items/", StringComparison.Ordinal) > game.ServerLog().IndexOf("sc_id=230", StringComparison.Ordinal));
				game.Run("click GetAlchemyRoom/BtnDoor");
				game.WaitFor("the cave again", () => PlayerScene.Find("BtnMining") != null && PlayerScene.Find("GetAlchemyRoom") == null);
				game.Run("click BtnAlchemy");
				game.WaitFor("the alchemy room again", () => PlayerScene.Find("GetAlchemyRoom/BtnAlchemy") != null);
				game.Run("click GetAlchemyRoom/BtnAlchemy");
				game.WaitFor("the alchemy desk", () => PlayerScene.Find("GetAlchemyParent/BtnStart") != null);
				Assert.Equal("0 [i:i_essence]", Text("GetAlchemyParent/Essence"));
			}
		}

		[Fact]
		public void CauldronTeachesRecipesFromBooks()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(7))
			{
				// Out of the tutorial (where only the hero takes a drop), with a root and a lily from the market's trader.
				game.LeaveTutorial();
				string hs = System.Text.RegularExpressions.Regex.Match(game.LastAnswer("init/"), "\"hs\":\"(\\w+)\"").Groups[1].Value;
				GameSession.Post("market/buy/", hs, "id", "1");
				GameSession.Post("market/buy/", hs, "id", "3");
				EnterAlchemyRoom(game);
				game.WaitFor("the goods in the room's items", () => game.LastAnswer("v1/player/items/").Contains("\"i_002\""));
				game.Run("click GetAlchemyRoom/BtnCauldron");
				game.WaitFor("the known recipes", () => PlayerScene.Find("GetCauldronParent/Recipes/Panel/Recipe1/Out") != null
					&& PlayerScene.Find("GetCauldronParent/Recipes/Panel/Recipe1/Out").GetComponent<UISprite>().spriteName == "i_006");
				Assert.Equal("alch_sl_ques", PlayerScene.Find("GetCauldronParent/Recipes/Panel/Recipe2/Out").GetComponent<UISprite>().spriteName);

				// Nothing in the cauldron, nothing to brew.
				game.Run("click GetCauldronParent/Cauldron/BtnBoil");
				game.WaitFor("the empty cauldron", () => PlayerScene.Find("dlg_1637/Buttons/Button0") != null);
				game.Run("click dlg_1637/Buttons/Button0");

				game.Run("click GetCauldronParent/Tabs/Books");
				game.WaitFor("the books", () => PlayerScene.Find("GetCauldronParent/Books/Book1/BtnBuy") != null);
				game.Run("click GetCauldronParent/Books/Book1/BtnBuy");
				game.WaitFor("the purchase question", () => PlayerScene.Find("dlg_878/Buttons/Button0") != null);
				game.Run("click dlg_878/Buttons/Button0");
				game.WaitFor("the first book", () => PlayerScene.Find("dlg_203") != null);
				Assert.Equal("5", Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click dlg_203/Buttons/Button0");
				game.Run("click GetCauldronParent/Tabs/Recipes");
				game.WaitFor("the book's recipes", () => PlayerScene.Find("GetCauldronParent/Recipes/Panel/Recipe2/Out") != null
					&& PlayerScene.Find("GetCauldronParent/Recipes/Panel/Recipe2/Out").GetComponent<UISprite>().spriteName == "i_007");

				// The two dragged into the cauldron brew the first recipe's ember.
				game.Run("drag GetCauldronParent/Bag/Ingredients/Slot00 GetCauldronParent/Cauldron/Slots");
				game.Run("drag GetCauldronParent/Bag/Ingredients/Slot01 GetCauldronParent/Cauldron/Slots");
				game.Run("click GetCauldronParent/Cauldron/BtnBoil");
				game.WaitFor("the brew", () => PlayerScene.Find("dlg_1628/Description") != null && Text("dlg_1628/Description") == "You brewed Ember.");
			}
		}

		[Fact]
		public void AlchemyBrewsEssenceIntoShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(7))
			{
				// An essence from a cave run.
				game.Run("click Cave");
				game.WaitFor("the cave", () => PlayerScene.Find("BtnMining") != null);
				game.Run("click BtnMining");
				game.WaitFor("the runs", () => PlayerScene.Find("dlg/Runs/Btn3") != null);
				game.Run("click dlg/Runs/Btn3");
				game.WaitFor("the mine", () => PlayerScene.Find("shroomsmine") != null);
				game.WaitFor("the run's end", () => PlayerScene.Find("shroomsmine") == null);
				CloseWheelOffer(game);
				game.WaitFor("the find", () => PlayerScene.Find("dlg_25/Buttons/Button0") != null);
				game.Run("click dlg_25/Buttons/Button0");
				Assert.Equal("18", Text("HudObjectName/Hud/Shrooms/Label"));

				int asked = game.ServerLog().Length;
				game.Run("click BtnAlchemy");
				game.WaitFor("the alchemy room", () => PlayerScene.Find("GetAlchemyRoom/BtnAlchemy") != null);
				game.WaitFor("the items", () => game.ServerLog().IndexOf("POST v1/player/items/", asked, StringComparison.Ordinal) > 0);
				game.Run("wait 1");
				game.Run("click GetAlchemyRoom/BtnAlchemy");
				game.WaitFor("the essence", () => PlayerScene.Find("GetAlchemyParent/Essence") != null && Text("GetAlchemyParent/Essence") == "1 [i:i_essence]");
				game.Run("click GetAlchemyParent/BtnStart");
				game.WaitFor("the game", () => Text("GetAlchemyParent/Essence") == "0 [i:i_essence]");

				// The game lasts a minute; its first column opens with three alike, so it always finds something.
				game.Run("wait 50");
				game.WaitFor("the brew", () => PlayerScene.Find("dlg_1658/Description") != null && Text("dlg_1658/Description").Length > 0);
				string result = game.ServerLog();
				int won = int.Parse(System.Text.RegularExpressions.Regex.Match(result, "\"won_money2\":\\{\"money2\":(\\d+)\\}").Groups[1].Value);
				Assert.True(won > 0);
				Assert.Equal("You brewed " + won + " shrooms!", Text("dlg_1658/Description"));
				Assert.Equal((18 + won).ToString(), Text("HudObjectName/Hud/Shrooms/Label"));
			}
		}
	

		[Fact]
		public void MerchantSellsAWeaponToWear()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/Shop/Weapon/Slot00/item") != null);
				game.DoubleClick("GetShopScreenName/Shop/Weapon/Slot00");
				game.WaitFor("the weapon on the hero", () => PlayerScene.Find("GetShopScreenName/HeroSlots/Weapon/Slot00/item") != null);
				Assert.Equal("60", Text("HudObjectName/Hud/Gold/Label"));

				// A potion bought while the bag shows its gear tab goes to the bag's boosts tab, shown.
				game.Run("click GetShopScreenName/ShopTabs/Potions");
				game.WaitFor("the potions", () => PlayerScene.Find("GetShopScreenName/Shop/Potions/Slot00/item") != null);
				game.DoubleClick("GetShopScreenName/Shop/Potions/Slot00");
				game.WaitFor("the potion in the bag", () => PlayerScene.Find("GetShopScreenName/Hero/Bag/Boosts/Slot00/item") != null);
				Assert.Equal("50", Text("HudObjectName/Hud/Gold/Label"));

				// Leaving asks to settle the deal; Yes buys the weapon and puts it on, and buys the one potion.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the deal", () => PlayerScene.Find("ConfirmDialog/Buttons/BtnYes") != null);
				game.Run("click ConfirmDialog/Buttons/BtnYes");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("POST shop/buy_and_use/", game.ServerLog());
				Assert.Contains("\"key\":\"w_001\"", game.ServerLog());
				Assert.Contains(" items=[{\"key\":\"p_001\",\"position\":\"6\"}] ", game.LastRequest("v1/shop/buy/"));
				Assert.Equal("50", Text("HudObjectName/Hud/Gold/Label"));
			}
		}

		[Fact]
		public void MerchantRules()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/Shop/Weapon/Slot01/item") != null);

				// The second sword needs level 3.
				game.DoubleClick("GetShopScreenName/Shop/Weapon/Slot01");
				game.WaitFor("the level notice", () => PlayerScene.Find("dlg_16") != null);
				Assert.Null(PlayerScene.Find("GetShopScreenName/HeroSlots/Weapon/Slot00/item"));
				game.Run("click dlg_16/Buttons/Button0");

				// Trying a helmet on and leaving without the deal gives the gold back.
				game.Run("click GetShopScreenName/ShopTabs/Outfit");
				game.WaitFor("the outfits", () => PlayerScene.Find("GetShopScreenName/Shop/Outfit/Slot01/item") != null);
				game.DoubleClick("GetShopScreenName/Shop/Outfit/Slot01");
				game.WaitFor("the helmet on the hero", () => PlayerScene.Find("GetShopScreenName/HeroSlots/Helmet/Slot00/item") != null);
				Assert.Equal("70", Text("HudObjectName/Hud/Gold/Label"));
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the deal", () => PlayerScene.Find("ConfirmDialog/Buttons/BtnNo") != null);
				game.Run("click ConfirmDialog/Buttons/BtnNo");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Equal("100", Text("HudObjectName/Hud/Gold/Label"));
				Assert.DoesNotContain("POST shop/buy", game.ServerLog());
			}
		}

		[Fact]
		public void MerchantBuysAWeaponDraggedFromTheBag()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession("GAMESERVER_START_ITEMS", "w_001,b_001,p_001"))
			{
				game.EnterVillageAsNewGuest();
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the weapon in the bag", () => PlayerScene.Find("GetShopScreenName/Hero/Bag/Items/Slot00/item") != null);
				// Dropped while the shop shows its potions, it goes to the weapons, shown.
				game.Run("click GetShopScreenName/ShopTabs/Potions");
				game.Run("drag GetShopScreenName/Hero/Bag/Items/Slot00 GetShopScreenName/Shop");
				game.WaitFor("the weapon at the merchant's", () => PlayerScene.Find("GetShopScreenName/Shop/Weapon/Slot02/item") != null);
				Assert.Equal("120", Text("HudObjectName/Hud/Gold/Label"));

				// A boost and a potion sold from the bag leave no copy behind.
				game.Run("click GetShopScreenName/HeroTabs/Boosts");
				game.Run("drag GetShopScreenName/Hero/Bag/Boosts/Slot00 GetShopScreenName/Shop");
				game.Run("drag GetShopScreenName/Hero/Bag/Boosts/Slot01 GetShopScreenName/Shop");
				game.WaitFor("the boost and the potion at the merchant's", () => Text("HudObjectName/Hud/Gold/Label") == "135");
				Assert.Null(PlayerScene.Find("GetShopScreenName/Hero/Bag/Boosts/Slot00/item"));
				Assert.Null(PlayerScene.Find("GetShopScreenName/Hero/Bag/Boosts/Slot01/item"));

				// A helmet dragged from the shop onto the hero is bought.
				game.Run("click GetShopScreenName/ShopTabs/Outfit");
				game.WaitFor("the outfits", () => PlayerScene.Find("GetShopScreenName/Shop/Outfit/Slot01/item") != null);
				game.Run("drag GetShopScreenName/Shop/Outfit/Slot01 GetShopScreenName/HeroSlots/Helmet/Slot00");
				Assert.NotNull(PlayerScene.Find("GetShopScreenName/HeroSlots/Helmet/Slot00/item"));
				Assert.Equal("105", Text("HudObjectName/Hud/Gold/Label"));

				// Leaving asks to settle the deal; Yes sells the weapon.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the deal", () => PlayerScene.Find("ConfirmDialog/Buttons/BtnYes") != null);
				game.Run("click ConfirmDialog/Buttons/BtnYes");
				game.WaitFor("the sale", () => game.LastRequest("v1/shop/sale/").Length > 0);
				Assert.Contains(" ids=100001,100002,100003 ", game.LastRequest("v1/shop/sale/"));
				game.WaitFor("the helmet bought", () => game.LastRequest("shop/buy_and_use/").Contains("\"h_001\""));
			}
		}

		[Fact]
		public void MerchantBringsNewGoods()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/BtnNewItems") != null);
				game.Run("click GetShopScreenName/BtnNewItems");
				game.WaitFor("the price of new goods", () => PlayerScene.Find("dlg_70/Buttons/Button0") != null);
				game.Run("click dlg_70/Buttons/Button0");
				game.WaitFor("the shrooms paid", () => Text("HudObjectName/Hud/Shrooms/Label") == "8");
				Assert.Contains("POST shop/regenerate/", game.ServerLog());
			}
		}
	

		private const string Dealer = "VillagePanorama/Panel/Shrooms";

		/// <summary>
		/// Into the shrooms dealer's, once his rates are in.
		/// </summary>
		private static void EnterDealer(GameSession game)
		{
			game.Run("click " + Dealer);
			game.WaitFor("the dealer's rates", () => game.ServerLog().Contains("\"rate_for_one_dollar\""));
			game.WaitFor("the dealer", () => PlayerScene.Find("bme/Windows/Main/BtnEarn") != null);
			game.Run("wait 1");
		}

		[Fact]
		public void ShroomsBoughtForMoneyStayUnpaid()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(3))
			{
				EnterDealer(game);
				game.Run("click bme/Windows/Main/BtnBuyShrooms");
				game.WaitFor("the packs", () => PlayerScene.Find("bme/Windows/Buy/Table/Pack3/Check") != null);
				game.Run("click bme/Windows/Buy/Table/Pack3/Check");
				Assert.Equal("500  +", Text("bme/Windows/Buy/Table/Pack3/Price/Count1"));

				// The store: the purchase goes to the device's billing, which reports nothing bought.
				game.Run("click bme/Windows/Buy/BtnGoogle");
				game.WaitFor("the way to pay", () => PlayerScene.Find("bmw/BtnMarket") != null);
				game.Run("click bmw/BtnMarket");
				game.Run("wait 2");
				Assert.Equal("10", Text("HudObjectName/Hud/Shrooms/Label"));

				// A web payment: the portal's page is opened, and nothing is credited until it is paid.
				game.Run("click bme/Windows/Buy/BtnGoogle");
				game.WaitFor("the way to pay", () => PlayerScene.Find("bmw/BtnOther") != null);
				game.Run("click bmw/BtnOther");
				game.WaitFor("the payment page", () => game.ServerLog().Contains("POST dealer/mgates_url/"));

				// The store's own report of a purchase, as the device sends it to the game: the server finds no valid
				// payment in it.
				GameObject.Find("world").SendMessage("checkPurchaseInApp3", "{\"purchaseToken\":\"t1\"}\nsignature");
				game.WaitFor("the check", () => game.ServerLog().Contains("\"result\":false"));
				game.Run("wait 1");
				Assert.Equal("10", Text("HudObjectName/Hud/Shrooms/Label"));
				Assert.Contains("POST dealer/buy_shrooms_market_v3/", game.ServerLog());
			}
		}

		[Fact]
		public void DealerExchangesShroomsForGold()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				EnterDealer(game);
				game.Run("click bme/Windows/Main/BtnBuyGold");
				game.WaitFor("the exchange", () => PlayerScene.Find("bme/Windows/Exchange/BtnGold") != null);
				game.Run("click bme/Windows/Exchange/BtnGold");
				game.WaitFor("the offer", () => PlayerScene.Find("dlg_256/Buttons/Button0") != null);
				Assert.Contains("5 [i:i_gold]", Text("dlg_256/Description"));
				game.Run("click dlg_256/Buttons/Button0");
				game.WaitFor("the gold", () => PlayerScene.Find("dlg_99") != null);
				Assert.Equal("105", Text("HudObjectName/Hud/Gold/Label"));
				Assert.Equal("9", Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click dlg_99/Buttons/Button0");

				// Tokens are paid only with bought shrooms, and this player has bought none.
				game.Run("click bme/Windows/Exchange/BtnTokens");
				game.WaitFor("the tokens' rule", () => PlayerScene.Find("dlg_260") != null);
				Assert.DoesNotContain("POST dealer/buy_jettons/", game.ServerLog());
			}
		}

		[Fact]
		public void DealerShowsWaysToEarnShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				EnterDealer(game);
				game.Run("click bme/Windows/Main/BtnEarn");
				game.WaitFor("the sponsor's window", () => PlayerScene.Find("bme/Windows/Earn/Sponsor/BtnInvite") != null);
				game.Run("click bme/Windows/Earn/Sponsor/BtnInvite");
				game.WaitFor("the invite window", () => PlayerScene.Find("bme/Windows/Earn/Invite/Code") != null);
				Assert.Contains("INV1", Text("bme/Windows/Earn/Invite/Code"));

				// This desktop has no mail program for the invite.
				game.Run("click bme/Windows/Earn/Invite/BtnByEmail");
				game.WaitFor("the mail notice", () => PlayerScene.Find("dlg_1310/Buttons/Button0") != null);
				game.Run("click dlg_1310/Buttons/Button0");

				// One's own code names no one who invited him.
				game.Run("click bme/Windows/Earn/Invite/BtnEnterCode");
				game.WaitFor("the code dialog", () => PlayerScene.Find("bnr/Input") != null);
				game.Run("type bnr/Input INV1");
				game.Run("click bnr/Buttons/BtnOk");
				game.WaitFor("the answer", () => PlayerScene.Find("dlg_215") != null);
				Assert.Contains("POST player/set_referal/ ?hs=", game.ServerLog());
			}
		}
	

		/// <summary>
		/// The open slots of the merchant's view of the hero's bag (a locked one carries the tower's notice).
		/// </summary>
		private static int OpenBagSlots()
		{
			int open = 0;
			for (int i = 0; i < 10; i++)
			{
				if (PlayerScene.Find("GetShopScreenName/Hero/Bag/Items/Slot" + i.ToString("00") + "/Label") == null)
				{
					open++;
				}
			}
			return open;
		}

		[Fact]
		public void ExpandLeadsToTheTowerForMoreStorage()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/BtnExpand") != null);
				int before = OpenBagSlots();
				game.Run("click GetShopScreenName/BtnExpand");
				game.WaitFor("the tower", () => PlayerScene.Find("blf/BtnUpgrade") != null);
				game.Run("click blf/BtnUpgrade");
				game.WaitFor("the tower's next level", () => Text("blf/Desc1") == "[feb7b5]Tower Level 2[-]");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the merchant again", () => PlayerScene.Find("GetShopScreenName/Hero/Bag/Items") != null);
				game.Run("wait 1");
				Assert.True(OpenBagSlots() > before, "open bag slots: " + before + " -> " + OpenBagSlots());
				Assert.Contains("POST mansion/buy/ ?hs=", game.ServerLog());
			}
		}
	

		/// <summary>
		/// From the village into a rented forge (the first rent, 30 gold).
		/// </summary>
		private static void RentForge(GameSession game)
		{
			CloseWheelOffer(game);
			game.Run("click VillagePanorama/Panel/Forge");
			game.WaitFor("the forge", () => PlayerScene.Find("bop/BtnForge") != null);
			game.Run("click bop/BtnForge");
			game.WaitFor("the rent", () => PlayerScene.Find("GetPopupPanel/Rent1/BtnRent") != null);
		}

		[Fact]
		public void ForgeIsRentedForGold()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				RentForge(game);
				Assert.Equal("Rent for 30 [i:i_gold]", Text("GetPopupPanel/Rent1/Cost"));
				// 200 gold and 300 shrooms are more than a new hero has: those rents are closed.
				Assert.True(PlayerScene.Find("GetPopupPanel/Rent2/BtnRent").GetComponent<BoxCollider>().isTrigger);
				Assert.True(PlayerScene.Find("GetPopupPanel/Rent3/BtnRent").GetComponent<BoxCollider>().isTrigger);
				game.Run("click GetPopupPanel/Rent1/BtnRent");
				game.WaitFor("the rented forge", () => PlayerScene.Find("ForgeRentPanel/BtnOre") != null);
				Assert.Null(PlayerScene.Find("GetPopupPanel"));
			}
		}

		[Fact]
		public void ForgeOreGameTakesPieces()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// Out of the tutorial (where only the hero takes a drop), with a sword and a helmet for the smithy.
			using (GameSession game = new GameSession("GAMESERVER_START_ITEMS", "w_001,h_001"))
			{
				game.EnterVillageAsNewGuest();
				game.LeaveTutorial();
				RentForge(game);
				game.Run("click GetPopupPanel/Rent1/BtnRent");
				game.WaitFor("the rented forge", () => PlayerScene.Find("ForgeRentPanel/BtnOre") != null);
				game.Run("click ForgeRentPanel/BtnOre");
				game.WaitFor("the ore game", () => PlayerScene.Find("Forge3x3Panel/Windows/Start/BtnStart") != null);
				game.Run("click Forge3x3Panel/Windows/Start/BtnStart");
				game.WaitFor("the grid", () => PlayerScene.Find("Forge3x3Panel/Windows/Play/Grid/element") != null);
				Assert.Equal(1, Pieces());

				// A piece put on the grid: the next one comes.
				game.Run("click Forge3x3Panel/Windows/Play/Grid/element");
				game.WaitFor("the next piece", () => Pieces() == 2);
				// A drag pressed on the full cell and let go over an empty one moves nothing.
				game.Run("drag Forge3x3Panel/Windows/Play/Grid/element 133 0");
				Assert.Equal(2, Pieces());

				// Leaving in the middle of a game asks first. The next game takes a piece; one whose time has run out takes none.
				for (int round = 0; round < 2; round++)
				{
					game.Run("click HudObjectName/Back/BtnBack");
					game.WaitFor("the question", () => PlayerScene.Find("dlg_2057/Buttons/Button0") != null);
					game.Run("click dlg_2057/Buttons/Button0");
					game.WaitFor("the rented forge again", () => PlayerScene.Find("ForgeRentPanel/BtnOre") != null);
					game.Run("click ForgeRentPanel/BtnOre");
					game.WaitFor("the ore game", () => PlayerScene.Find("Forge3x3Panel/Windows/Start/BtnStart") != null);
					game.Run("click Forge3x3Panel/Windows/Start/BtnStart");
					game.WaitFor("the grid", () => PlayerScene.Find("Forge3x3Panel/Windows/Play/Grid/element") != null);
					if (round == 1)
					{
						game.Run("wait 61");
					}
					game.Run("click Forge3x3Panel/Windows/Play/Grid/element");
					game.Run("wait 1");
					Assert.Equal(round == 0 ? 2 : 1, Pieces());
				}
				// A game whose time has run out is left without a question.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the rented forge again", () => PlayerScene.Find("ForgeRentPanel/BtnOre") != null);

				// The sword dragged onto the smithy's anvil is forged.
				game.Run("click ForgeRentPanel/BtnStithy");
				game.WaitFor("the smithy's bag", () => PlayerScene.Find("StithyPanel/Items/Slot00/item") != null);
				game.Run("drag StithyPanel/Items/Slot00 StithyPanel/Anvil/Item");
				game.Run("click StithyPanel/BtnCraft");
				game.WaitFor("the craft's result", () => PlayerScene.Find("GetDialogPanel/Text") != null);
				Assert.Equal("Forged: [fea388]Short sword[-].", Text("GetDialogPanel/Text"));

				// The sword taken off the anvil again and the helmet forged after it: both stay in the bag.
				game.Run("click GetDialogPanel/BtnOk");
				game.Run("drag StithyPanel/Anvil/Item/Slot00 StithyPanel/Items");
				game.Run("drag StithyPanel/Items/Slot01 StithyPanel/Anvil/Item");
				game.Run("click StithyPanel/BtnCraft");
				game.WaitFor("the helmet forged", () => PlayerScene.Find("GetDialogPanel/Text") != null && Text("GetDialogPanel/Text") == "Forged: [fea388]Iron helmet[-].");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the rented forge", () => PlayerScene.Find("ForgeRentPanel/BtnStithy") != null);
				game.Run("click ForgeRentPanel/BtnStithy");
				game.WaitFor("the smithy's bag", () => PlayerScene.Find("StithyPanel/Items/Slot00/item") != null);
				Assert.NotNull(PlayerScene.Find("StithyPanel/Items/Slot01/item"));
			}
		}

		/// <summary>
		/// The ore game's pieces: the one to place and those placed.
		/// </summary>
		private static int Pieces()
		{
			int count = 0;
			foreach (Transform child in PlayerScene.Find("Forge3x3Panel/Windows/Play/Grid").transform)
			{
				if (child.name == "resource")
				{
					count++;
				}
			}
			return count;
		}

		[Fact]
		public void ForgerImprovesAWeapon()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				game.LeaveTutorial();
				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/Shop/Weapon/Slot00/item") != null);
				game.DoubleClick("GetShopScreenName/Shop/Weapon/Slot00");
				game.WaitFor("the weapon on the hero", () => PlayerScene.Find("GetShopScreenName/HeroSlots/Weapon/Slot00/item") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the deal", () => PlayerScene.Find("ConfirmDialog/Buttons/BtnYes") != null);
				game.Run("click ConfirmDialog/Buttons/BtnYes");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);

				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Forge");
				game.WaitFor("the forge", () => PlayerScene.Find("bop/BtnForger") != null);
				game.Run("click bop/BtnForger");
				game.WaitFor("the forger's offer", () => PlayerScene.Find("ForgerPanel/Window/BtnUpgrade") != null);
				Assert.Equal("[fea388]Short sword[-]\nLevel 0 [i:i_it_lvl]", Text("ForgerPanel/Window/Items/Panel/Grid/1/Info"));
				Assert.Equal("Attack +2", Text("ForgerPanel/Window/Items/Panel/Grid/1/Before"));
				Assert.Equal("Attack +3", Text("ForgerPanel/Window/Items/Panel/Grid/1/After"));
				game.Run("click ForgerPanel/Window/BtnUpgrade");
				game.WaitFor("the work", () => PlayerScene.Find("ForgerPanel/Window/Progress/BtnCancel") != null);
				Assert.Contains("POST forge/start_extend/ ?hs=", game.ServerLog());

				// Ten seconds at the forge; the next visit of the forger's list brings the news.
				game.WaitFor("the weapon improved", () => PlayerScene.Find("dlg_2033/Description") != null && Text("dlg_2033/Description").Length > 0);
				Assert.Equal("The forger made [fea388]Short sword[-] better: it is now level [fea388]1[-].", Text("dlg_2033/Description"));
				game.WaitFor("the weapon asked for again", () => game.LastAnswer("player/get_item/").Contains("\"level_item\":1"));

				// The next level is hurried for shrooms: the forger's list comes back at once.
				game.Run("click dlg_2033/Buttons/Button0");
				game.WaitFor("the forger's next offer", () => PlayerScene.Find("ForgerPanel/Window/BtnUpgrade") != null);
				game.Run("click ForgerPanel/Window/BtnUpgrade");
				game.WaitFor("the second work", () => PlayerScene.Find("ForgerPanel/Window/Progress/BtnSkip") != null);
				game.Run("click ForgerPanel/Window/Progress/BtnSkip");
				game.WaitFor("the shrooms paid", () => Text("HudObjectName/Hud/Shrooms/Label") == "6");
				game.Run("wait 1");
				Assert.NotNull(PlayerScene.Find("ForgerPanel/Window/BtnUpgrade"));

				// A third is taken back: the forger returns the payment and the weapon stays on the hero.
				game.Run("click ForgerPanel/Window/BtnUpgrade");
				game.WaitFor("the third work", () => PlayerScene.Find("ForgerPanel/Window/Progress/BtnCancel") != null);
				game.Run("click ForgerPanel/Window/Progress/BtnCancel");
				game.WaitFor("the question", () => PlayerScene.Find("dlg_2300/Buttons/Button0") != null);
				game.Run("click dlg_2300/Buttons/Button0");
				game.WaitFor("the payment returned", () => PlayerScene.Find("dlg_3009/Buttons/Button0") != null);
				game.Run("click dlg_3009/Buttons/Button0");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the forge", () => PlayerScene.Find("bop/BtnForger") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => PlayerScene.Find("HudObjectName/Avatar") != null);
				game.Run("click HudObjectName/Avatar");
				game.WaitFor("the hero", () => PlayerScene.Find("GetTowerScreenName/Tabs/Equip") != null);
				game.Run("click GetTowerScreenName/Tabs/Equip");
				game.WaitFor("the weapon on the hero", () => PlayerScene.Find("GetTowerScreenName/HeroSlots/Weapon/Slot00/item") != null);
				// The forger's work reached the hero: the sword's bonus and the hero's have grown.
				Assert.Equal("[ffffff]4[-]", Text("GetTowerScreenName/Stats/Attack/Bonus/Label"));
				game.Run("click GetTowerScreenName/HeroSlots/Weapon/Slot00");
				Assert.Contains("[i:i_attack]+4 ", Text("GetTowerScreenName/Panels/Equip/Info/Skills"));
			}
		}
	

		[Fact]
		public void MarketBuysAndSellsIngredients()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(1))
			{
				// The wheel's offer would hold back the seller's notice at the end.
				game.WaitFor("the wheel's offer", () => PlayerScene.Find("dlg_147/Buttons/Button1") != null);
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Market");
				game.WaitFor("the market", () => PlayerScene.Find("bko/Trader") != null);
				game.Run("click bko/Trader");
				game.WaitFor("the trader's stall", () => PlayerScene.Find("GetMarketPath/TabButtons/Buy") != null);
				game.Run("click GetMarketPath/TabButtons/Buy");
				game.WaitFor("the cheapest goods", () => PlayerScene.Find("GetMarketPath/Tabs/Buy/Price") != null && Text("GetMarketPath/Tabs/Buy/Price").Contains("Fire root"));
				game.Run("click GetMarketPath/Tabs/Buy/BtnBuy");
				game.WaitFor("the question", () => PlayerScene.Find("dlg_231/Buttons/Button0") != null);
				game.Run("click dlg_231/Buttons/Button0");
				game.WaitFor("the goods", () => PlayerScene.Find("dlg_246/Description") != null && Text("dlg_246/Description").Length > 0);
				Assert.Equal("[feb7b5]Fire root[-] is yours.", Text("dlg_246/Description"));
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == "90");
				game.Run("click dlg_246/Buttons/Button0");

				// What was bought is sold again, dearer.
				game.Run("click GetMarketPath/TabButtons/Sell");
				game.WaitFor("the goods to sell", () => PlayerScene.Find("GetMarketPath/Tabs/Sell/Selected/Cost") != null);
				game.Run("wait 1");
				game.Run("type GetMarketPath/Tabs/Sell/Selected/Cost 30");
				game.Run("click GetMarketPath/Tabs/Sell/Selected/BtnSell");
				game.WaitFor("the goods on sale", () => game.ServerLog().Contains("\"blocked\":true,\"price\":{\"money1\":30}"));
				Assert.Contains("POST market/put_for_sale/ ?hs=", game.ServerLog());

				// Another player buys them (lot 9, after the market's own eight); the seller is told in the village, in
				// the dialog of his item (100000 + its id).
				string hs = GameSession.Post("init/", null, "type", "guest").GetProperty("init").GetProperty("hs").GetString();
				GameSession.Post("player/set_skin/", hs, "name", "Buyer", "race", "1", "gender", "m");
				GameSession.Post("market/buy/", hs, "id", "9");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the market's hall", () => PlayerScene.Find("GetMarketPath") == null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the seller's notice", () => PlayerScene.Find("dlg_100001/Description") != null && Text("dlg_100001/Description").Length > 0);
				Assert.Equal("[feb7b5]Buyer[-] bought your [feb7b5]Fire root[-] for 30 [i:i_gold].", Text("dlg_100001/Description"));
			}
		}
	}
}
