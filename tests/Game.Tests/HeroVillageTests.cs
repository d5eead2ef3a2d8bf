// The hero and village jobs (the village and the mansion, the buildings, the treasuries, the hero's screen, skills,
// look and profile, the HUD's timers and help), each played from the village through the Player's own commands
// against the server stand-in.
using System;
using System.Reflection;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HeroVillageTests
	{
		private static string Text(string path)
		{
			return PlayerScene.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Closes the wheel of fortune's daily offer, which holds back the event dialogs while it is open.
		/// </summary>
		private static void CloseWheelOffer(GameSession game)
		{
			game.WaitFor("the wheel's offer", () => PlayerScene.Find("dlg_147/Buttons/Button1") != null);
			game.Run("click dlg_147/Buttons/Button1");
		}

		private static void EnterMansion(GameSession game)
		{
			game.Run("click GetHomeSceneName/VillagePanorama/Panel/BtnMansion");
			game.WaitFor("the mansion", () => PlayerScene.Find("GetMansion/Panel/BtnTower") != null);
		}

		/// <summary>
		/// A session whose new hero starts with the shop's items of these keys in the bag (the server stand-in's
		/// GAMESERVER_START_ITEMS), in the village.
		/// </summary>
		private static GameSession EnterVillageWithItems(string keys)
		{
			GameSession game = new GameSession("GAMESERVER_START_ITEMS", keys);
			game.EnterVillageAsNewGuest();
			return game;
		}

		/// <summary>
		/// The number a label shows after its colour tag, e.g. 6 of "[feb7b5]6".
		/// </summary>
		private static int Number(string text)
		{
			return int.Parse(text.Substring(text.LastIndexOf(']') + 1));
		}

		/// <summary>
		/// Back to the village. The hero screen is left before the session ends: its handler hooks static events
		/// that only leaving the screen unhooks (in a player each start is a new process).
		/// </summary>
		private static void LeaveHero(GameSession game)
		{
			game.Run("click HudObjectName/Back/BtnBack");
			game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null && PlayerScene.Find("GetTowerScreenName") == null);
		}

		private static void OpenHeroTab(GameSession game, string tab)
		{
			game.Run("click HudObjectName/Avatar");
			game.WaitFor("the hero", () => PlayerScene.Find("GetTowerScreenName/Name") != null && Text("GetTowerScreenName/Name").Length > 0);
			game.Run("click GetTowerScreenName/Tabs/" + tab);
		}

		/// <summary>
		/// The bag's first potion picked on the hero's equipment tab, and Use pressed.
		/// </summary>
		private static void UsePotion(GameSession game)
		{
			OpenHeroTab(game, "Equip");
			game.Run("click GetTowerScreenName/Panels/Equip/BagTabs/Boosts");
			UsePotion(game, "Slot00");
		}

		/// <summary>
		/// The potion in the slot of the bag's boosts tab picked, and Use pressed.
		/// </summary>
		private static void UsePotion(GameSession game, string slot)
		{
			game.WaitFor("the potion", () => PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Boosts/" + slot + "/item") != null);
			game.Run("click GetTowerScreenName/Panels/Equip/Bag/Boosts/" + slot);
			game.WaitFor("the potion picked", () => Text("GetTowerScreenName/Panels/Equip/BtnEquip/Label") == "Use");
			game.Run("click GetTowerScreenName/Panels/Equip/BtnEquip");
		}

		private static float Life()
		{
			return PlayerScene.Find("HudObjectName/Hud/Life").GetComponent<UIProgressBarColored>().sliderValue;
		}

		[Fact]
		public void GearIsPutOnAndKept()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillageWithItems("w_001"))
			{
				// Out of the tutorial, where only the hero takes a drop.
				game.LeaveTutorial();
				OpenHeroTab(game, "Equip");
				game.WaitFor("the bag", () => PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Items/Slot00/item") != null);
				game.Run("click GetTowerScreenName/Panels/Equip/Bag/Items/Slot00");
				game.WaitFor("the item picked", () => Text("GetTowerScreenName/Panels/Equip/BtnEquip/Label") == "Put on");
				game.Run("click GetTowerScreenName/Panels/Equip/BtnEquip");
				Assert.NotNull(PlayerScene.Find("GetTowerScreenName/HeroSlots/Weapon/Slot00/item"));
				Assert.Equal("[ffffff]2[-]", Text("GetTowerScreenName/Stats/Attack/Bonus/Label"));

				// Leaving the screen saves what was put on; the items come back from the server with it on the hero.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("POST shop/use/", game.ServerLog());
				Assert.Contains("ids=100001", game.ServerLog());
				OpenHeroTab(game, "Equip");
				game.WaitFor("the weapon on the hero", () => PlayerScene.Find("GetTowerScreenName/HeroSlots/Weapon/Slot00/item") != null);
				Assert.Null(PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Items/Slot00/item"));

				// Dragged onto the bag (once the items that the save asked for have redrawn the screen), it is taken
				// off, and leaving tells the server.
				game.Run("wait 1");
				game.Run("drag GetTowerScreenName/HeroSlots/Weapon/Slot00 GetTowerScreenName/Panels/Equip/Bag/Items/Slot00");
				Assert.NotNull(PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Items/Slot00/item"));
				LeaveHero(game);
				game.WaitFor("the take-off", () => game.LastRequest("v1/shop/take_off/").Contains(" ids=100001 "));
			}
		}

		[Fact]
		public void PotionIsRefusedWhileHealthIsFull()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillageWithItems("p_001"))
			{
				UsePotion(game);
				game.WaitFor("the dialog", () => PlayerScene.Find("dlg_20/Buttons/Button0") != null);
				Assert.NotNull(PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Boosts/Slot00/item"));
				game.Run("click dlg_20/Buttons/Button0");
				LeaveHero(game);
				Assert.DoesNotContain("POST shop/use/", game.ServerLog());
			}
		}

		[Fact]
		public void PotionHealsAHurtHeroAndAGiftBoxGivesItsShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession("GAMESERVER_START_ITEMS", "p_001,p_006,p_007,b_016", "GAMESERVER_START_LIFE", "10", "GAMESERVER_HOUR_SECONDS", "20"))
			{
				game.EnterVillageAsNewGuest();
				game.LeaveTutorial();
				UsePotion(game);
				game.WaitFor("the life healed", () => Life() == 0.6f);
				Assert.Null(PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Boosts/Slot00/item"));

				// Potions of the kind that stays on the hero (p_005-p_007) fill his two potion places, here and at the
				// merchant; a third is refused at both.
				UsePotion(game, "Slot01");
				game.WaitFor("the second potion", () => Life() == 0.9f);
				game.Run("click GetTowerScreenName/Panels/Equip/BagTabs/Items");
				game.Run("click GetTowerScreenName/Panels/Equip/Bag/Items/Slot00");
				game.WaitFor("the box picked", () => Text("GetTowerScreenName/Panels/Equip/Info/Name").Contains("Gift box"));
				game.Run("click GetTowerScreenName/Panels/Equip/BtnEquip");
				game.WaitFor("the shrooms it held", () => Text("HudObjectName/Hud/Shrooms/Label") == "12");
				Assert.Null(PlayerScene.Find("GetTowerScreenName/Panels/Equip/Bag/Items/Slot00/item"));
				LeaveHero(game);
				Assert.DoesNotContain("\"errorID\":12002", game.ServerLog());

				game.Run("click VillagePanorama/Panel/Merchant");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName/ShopTabs/Potions") != null);
				game.Run("click GetShopScreenName/ShopTabs/Potions");
				game.WaitFor("the merchant's potions", () => PlayerScene.Find("GetShopScreenName/Shop/Potions/Slot03/item") != null);
				game.DoubleClick("GetShopScreenName/Shop/Potions/Slot01");
				game.WaitFor("the places filled", () => Life() == 1f);
				game.DoubleClick("GetShopScreenName/Shop/Potions/Slot03");
				game.WaitFor("the merchant's refusal", () => PlayerScene.Find("dlg_243/Buttons/Button0") != null);
				Assert.Equal("70", Text("HudObjectName/Hud/Gold/Label"));
				// The refused potion leaves no second copy on the merchant's shelf.
				game.Run("wait 0.1");
				int copies = 0;
				foreach (Transform child in PlayerScene.Find("GetShopScreenName/Shop/Potions/Slot03").transform)
				{
					copies += child.name == "item" ? 1 : 0;
				}
				Assert.Equal(1, copies);
				game.Run("click dlg_243/Buttons/Button0");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => PlayerScene.Find("HudObjectName/Avatar") != null);
				UsePotion(game);
				game.WaitFor("the refusal", () => PlayerScene.Find("dlg_154/Buttons/Button0") != null);

				// The merchant's potion runs out after its hour (20 seconds here) and the idle timer, once a minute, frees
				// its place: the third is refused now only for the hero's full life.
				game.Run("click dlg_154/Buttons/Button0");
				game.Run("wait 60");
				UsePotion(game, "Slot00");
				game.WaitFor("the full life's refusal", () => PlayerScene.Find("dlg_20/Buttons/Button0") != null);
				Assert.Null(PlayerScene.Find("dlg_154"));
			}
		}

		[Fact]
		public void SkillPointIsBoughtForGold()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				OpenHeroTab(game, "Skills");
				game.WaitFor("the skills", () => PlayerScene.Find("GetTowerScreenName/Panels/Skills/Panel/Attack/BtnUp") != null);
				string cost = Text("GetTowerScreenName/Panels/Skills/Panel/Attack/Cost");
				int price = int.Parse(cost.Substring(cost.IndexOf("[dea613]") + 8).Split('[')[0]);
				int attack = Number(Text("GetTowerScreenName/Panels/Skills/Panel/Attack/Value"));
				game.Run("click GetTowerScreenName/Panels/Skills/Panel/Attack/BtnUp");
				Assert.Equal(attack + 1, Number(Text("GetTowerScreenName/Panels/Skills/Panel/Attack/Value")));

				// Leaving asks to confirm what was bought; Ok sends it.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the confirmation", () => PlayerScene.Find("bkw/BtnOk") != null);
				Assert.Equal("[FF1100]1[-]", Text("bkw/Rows/Attack/C2"));
				game.Run("click bkw/BtnOk");
				game.WaitFor("the answer", () => game.ServerLog().Contains("POST player/update_skill/"));
				Assert.Contains("skills=[{\"attack\":1}]", game.ServerLog());
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == (100 - price).ToString());
				OpenHeroTab(game, "Skills");
				game.WaitFor("the skills", () => PlayerScene.Find("GetTowerScreenName/Panels/Skills/Panel/Attack/Value") != null);
				Assert.Equal(attack + 1, Number(Text("GetTowerScreenName/Panels/Skills/Panel/Attack/Value")));

				// Purchases confirmed on a switch of tabs, each a skill's first level: each confirmation asks only its
				// own price.
				int gold = 100 - price;
				foreach (string skill in new[] { "Defence", "Agility" })
				{
					cost = Text("GetTowerScreenName/Panels/Skills/Panel/" + skill + "/Cost");
					price = int.Parse(cost.Substring(cost.IndexOf("[dea613]") + 8).Split('[')[0]);
					game.Run("click GetTowerScreenName/Panels/Skills/Panel/" + skill + "/BtnUp");
					game.Run("click GetTowerScreenName/Tabs/Equip");
					game.WaitFor("the confirmation", () => PlayerScene.Find("bkw/BtnOk") != null);
					Assert.Contains("[dea613]" + price + " ", Text("bkw/Cost"));
					game.Run("click bkw/BtnOk");
					gold -= price;
					game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == gold.ToString());
					game.Run("click GetTowerScreenName/Tabs/Skills");
				}
				LeaveHero(game);
			}
		}

		[Fact]
		public void VillageMansionAndBuildingsAreWalkedThrough()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterMansion(game);
				Assert.Null(PlayerScene.Find("GetHomeSceneName"));

				// The wall is a part of the mansion's scene: its window opens over it, and the HUD's back closes it.
				game.Run("click GetMansion/Panel/BtnWall");
				game.WaitFor("the wall's window", () => PlayerScene.Find("blf/Desc1") != null);
				Assert.Equal("[feb7b5]Wall Level 1[-]", Text("blf/Desc1"));
				Assert.NotNull(PlayerScene.Find("GetMansion"));
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the window closed", () => PlayerScene.Find("blf") == null);

				// The tower is a screen of its own; back leads to the mansion again.
				game.Run("click GetMansion/Panel/BtnTower");
				game.WaitFor("the tower", () => PlayerScene.Find("blf/Desc1") != null && PlayerScene.Find("GetMansion") == null);
				Assert.Equal("Tower", Text("blf/Header"));
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the mansion again", () => PlayerScene.Find("GetMansion/Panel/BtnVillage") != null);

				game.Run("click GetMansion/Panel/BtnVillage");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("sc_id=" + (int)EScreenID.mansion, game.ServerLog());
			}
		}

		[Fact]
		public void TowerUpgradeIsBoughtAndShown()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterMansion(game);
				game.Run("click GetMansion/Panel/BtnTower");
				game.WaitFor("the tower's window", () => PlayerScene.Find("blf/BtnUpgrade") != null);
				Assert.Equal("[feb7b5]Tower Level 1[-]", Text("blf/Desc1"));
				Assert.Contains("80", Text("blf/Cost"));

				game.Run("click blf/BtnUpgrade");
				game.WaitFor("level 2", () => Text("blf/Desc1") == "[feb7b5]Tower Level 2[-]");
				Assert.Contains("300", Text("blf/Cost"));
				Assert.Contains("POST mansion/buy/", game.ServerLog());
				Assert.Contains("building=tower", game.ServerLog());
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == "20");
			}
		}

		[Fact]
		public void UpgradeWithoutEnoughGoldShowsTheDialog()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterMansion(game);
				game.Run("click GetMansion/Panel/BtnGoldenMine");
				game.WaitFor("the mine's window", () => PlayerScene.Find("blf/BtnUpgrade") != null);
				Assert.Contains("150", Text("blf/Cost"));
				game.Run("click blf/BtnUpgrade");
				game.WaitFor("the dialog", () => PlayerScene.Find("dlg_46") != null);
				Assert.DoesNotContain("POST mansion/buy/", game.ServerLog());
				Assert.Equal("[feb7b5]Golden mine Level 0[-]", Text("blf/Desc1"));
				// Its Guard button leads where gold is earned.
				game.Run("click dlg_46/Buttons/Button0");
				game.WaitFor("the guard", () => PlayerScene.Find("bmf/BtnGuard") != null);
			}
		}

		[Fact]
		public void TreasuryIsBoughtAndOfferedAgainWhenItRunsOut()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// An hour of the treasuries' durations lasts a second: the gold treasury's 24 hours run out in the test.
			using (GameSession game = new GameSession("GAMESERVER_HOUR_SECONDS", "1"))
			{
				game.EnterVillageAsNewGuest();
				CloseWheelOffer(game);
				EnterMansion(game);
				game.Run("click GetMansion/Panel/BtnTreasury");
				game.WaitFor("the treasury", () => PlayerScene.Find("Treasury/Gold") != null);
				game.Run("click Treasury/Gold");
				game.WaitFor("the gold treasury", () => PlayerScene.Find("blf/BtnUpgrade") != null);
				game.Run("click blf/BtnUpgrade");
				game.WaitFor("the treasury bought", () => Text("blf/Desc1") == "[feb7b5]Gold treasury Level 1[-]");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the treasury again", () => PlayerScene.Find("Treasury/Exit") != null);

				// It runs out; the next request brings the news, and the dialog leads to the treasury to buy again.
				game.Run("wait 25");
				game.Run("click Treasury/Exit");
				game.WaitFor("the dialog", () => PlayerScene.Find("dlg_148/Description") != null && Text("dlg_148/Description").Length > 0);
				Assert.Contains("Gold treasury", Text("dlg_148/Description"));
				game.Run("click dlg_148/Buttons/Button0");
				game.WaitFor("the gold treasury", () => PlayerScene.Find("blf/Desc1") != null);
				Assert.Equal("[feb7b5]Gold treasury Level 0[-]", Text("blf/Desc1"));
			}
		}
	
		[Fact]
		public void TreasuryThatRanOutWhileAwayIsToldAtLogin()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession("GAMESERVER_HOUR_SECONDS", "1"))
			{
				game.EnterVillageAsNewGuest();
				EnterMansion(game);
				game.Run("click GetMansion/Panel/BtnTreasury");
				game.WaitFor("the treasury", () => PlayerScene.Find("Treasury/Gold") != null);
				game.Run("click Treasury/Gold");
				game.WaitFor("the gold treasury", () => PlayerScene.Find("blf/BtnUpgrade") != null);
				game.Run("click blf/BtnUpgrade");
				game.WaitFor("the treasury bought", () => Text("blf/Desc1") == "[feb7b5]Gold treasury Level 1[-]");

				// The player leaves; the treasury's 24 "hours" pass; the next start logs in with a summary.
				game.Run("quit");
				PlayerScene.Shutdown();
				Thread.Sleep(25000);
				Host.Reset();
				typeof(GameConfig).Assembly.GetType("ScreenHandler").GetField("currentScreen", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
				PlayerScene.Build();
				CloseWheelOffer(game);
				game.WaitFor("the summary", () => PlayerScene.Find("GetTopPanel/Panel/Table/Text") != null && Text("GetTopPanel/Panel/Table/Text").Length > 0);
				Assert.Contains("treasury has run out", Text("GetTopPanel/Panel/Table/Text"));
				Assert.Contains("init_events", game.ServerLog());
				game.Run("click GetTopPanel/Buttons/BtnOk");
				game.WaitFor("the summary closed", () => PlayerScene.Find("GetTopPanel") == null);
			}
		}
	
		[Fact]
		public void TimersPanelListsTheRunningTimers()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// The shroom cave opens at level 5; a run there starts a timer.
			using (GameSession game = new GameSession("GAMESERVER_START_LEVEL", "5"))
			{
				game.EnterVillageAsNewGuest();
				game.Run("click HudObjectName/Hud/BtnTimers");
				game.WaitFor("the timers", () => PlayerScene.Find("HudObjectName/Hud/Timers/Row") != null);
				Assert.Null(PlayerScene.Find("HudObjectName/Hud/Timers/Panel/Table/Row(Clone)"));
				game.Run("click HudObjectName/Hud/BtnTimers");
				Assert.Null(PlayerScene.Find("HudObjectName/Hud/Timers"));

				game.Run("click Cave");
				game.WaitFor("the cave", () => PlayerScene.Find("BtnMining") != null);
				game.Run("click BtnMining");
				game.WaitFor("the runs", () => PlayerScene.Find("dlg/Runs/Btn3") != null);
				game.Run("click dlg/Runs/Btn3");
				game.WaitFor("the mine", () => PlayerScene.Find("shroomsmine") != null);
				game.Run("click HudObjectName/Hud/BtnTimers");
				game.WaitFor("the cave's timer", () => PlayerScene.Find("HudObjectName/Hud/Timers/Panel/Table/Row(Clone)/Label") != null);
				Assert.Equal("notif_mining", PlayerScene.Find("HudObjectName/Hud/Timers/Panel/Table/Row(Clone)/Icon").GetComponent<UISprite>().spriteName);
				Assert.Matches("^00:[01][0-9]$", Text("HudObjectName/Hud/Timers/Panel/Table/Row(Clone)/Label"));
			}
		}

		[Fact]
		public void HelpOpensOnTheScreensPage()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				// The HUD's help is there once the tutorial is left.
				game.WaitFor("the tutorial", () => PlayerScene.Find("GetTutorGuiName/BtnClose") != null);
				game.Run("click GetTutorGuiName/BtnClose");
				game.WaitFor("the question", () => PlayerScene.Find("dlg_50401/Buttons/Button0") != null);
				game.Run("click dlg_50401/Buttons/Button0");
				EnterMansion(game);
				game.Run("click GetMansion/Panel/BtnTower");
				game.WaitFor("the help button", () => PlayerScene.Find("HudObjectName/Hud/BtnHelp") != null && PlayerScene.Find("blf") != null);
				game.Run("click HudObjectName/Hud/BtnHelp");
				game.WaitFor("the tower's help", () => PlayerScene.Find("GetHelpPanelName/Page/Title") != null && Text("GetHelpPanelName/Page/Title").Length > 0);
				Assert.Equal("Tower", Text("GetHelpPanelName/Page/Title"));
				Assert.Contains("bag", Text("GetHelpPanelName/Page/Panel/Table/Text"));

				// More help lists every page; one of them opens.
				game.Run("click GetHelpPanelName/Buttons/MoreBack");
				game.WaitFor("the list", () => PlayerScene.Find("GetHelpPanelName/All/Panel/Grid/hlp00001/Button") != null);
				Assert.Equal("Help", Text("GetHelpPanelName/All/Panel/Grid/hlp00001/Label"));
				game.Run("click GetHelpPanelName/All/Panel/Grid/hlp00001/Button");
				game.WaitFor("the help's own page", () => PlayerScene.Find("GetHelpPanelName/Page/Title") != null && Text("GetHelpPanelName/Page/Title") == "Help");
				game.Run("click GetHelpPanelName/BtnClose");
				game.WaitFor("the help closed", () => PlayerScene.Find("GetHelpPanelName") == null);
			}
		}
	
		/// <summary>
		/// Into the shrooms dealer's and on to the hero's editor.
		/// </summary>
		private static void EnterHeroEditor(GameSession game)
		{
			game.Run("click VillagePanorama/Panel/Shrooms");
			game.WaitFor("the dealer", () => PlayerScene.Find("bme/Windows/Main/BtnEditHero") != null);
			game.Run("click bme/Windows/Main/BtnEditHero");
			game.WaitFor("the editor", () => PlayerScene.Find("hero_edit/InputName") != null && PlayerScene.Find("hero_edit/InputName").GetComponent<UIInput>().text.Length > 0);
		}

		[Fact]
		public void HeroIsRenamedForShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterHeroEditor(game);
				Assert.Equal("Costs 5 knowledge points", Text("hero_edit/Cost/Label"));
				string name = PlayerScene.Find("hero_edit/InputName").GetComponent<UIInput>().text;
				game.Run("type hero_edit/InputName Q");
				game.Run("click hero_edit/Buttons/BtnDone");
				game.WaitFor("the edit done", () => PlayerScene.Find("dlg_73/Buttons/Button0") != null);
				Assert.Contains("POST player/change_skin/", game.ServerLog());
				Assert.Contains("name=" + name + "Q", game.ServerLog());
				Assert.Equal("5", Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click dlg_73/Buttons/Button0");
				game.WaitFor("the dealer again", () => PlayerScene.Find("bme/Windows/Main/BtnEditHero") != null);

				// A second edit spends the last shrooms; a third asks for more.
				game.Run("click bme/Windows/Main/BtnEditHero");
				game.WaitFor("the editor", () => PlayerScene.Find("hero_edit/InputName") != null);
				game.Run("type hero_edit/InputName R");
				game.Run("click hero_edit/Buttons/BtnDone");
				game.WaitFor("the edit done", () => PlayerScene.Find("dlg_73/Buttons/Button0") != null);
				Assert.Equal("0", Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click dlg_73/Buttons/Button0");
				game.WaitFor("the dealer again", () => PlayerScene.Find("bme/Windows/Main/BtnEditHero") != null);
				game.Run("click bme/Windows/Main/BtnEditHero");
				game.WaitFor("the editor", () => PlayerScene.Find("hero_edit/InputName") != null);
				game.Run("type hero_edit/InputName S");
				game.Run("click hero_edit/Buttons/BtnDone");
				game.WaitFor("the dialog", () => PlayerScene.Find("dlg_57") != null);
				Assert.Equal(2, game.CountOf("POST player/change_skin/"));
			}
		}

		/// <summary>
		/// Another player comes online: a guest of his own makes his hero on the same server.
		/// </summary>
		private static void AnotherPlayerLogsIn(string name)
		{
			string hs = GameSession.Post("init/", null, "type", "guest").GetProperty("init").GetProperty("hs").GetString();
			GameSession.Post("player/set_skin/", hs, "name", name, "race", "2", "gender", "m");
		}

		[Fact]
		public void AnotherPlayersProfileOpensFromTheOnlineList()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				AnotherPlayerLogsIn("Othmar");
				game.Run("click HudObjectName/Hud/BtnOnline");
				game.WaitFor("the online list", () => RowOf("Othmar") != null && PlayerScene.Find("bnm/Scroll/Table/" + RowOf("Othmar") + "/BtnInfo") != null);
				game.Run("click bnm/Scroll/Table/" + RowOf("Othmar") + "/BtnInfo");
				game.WaitFor("the profile", () => PlayerScene.Find("PlayerProfile/Name") != null && Text("PlayerProfile/Name") == "Othmar");
				Assert.Equal("Level 1", Text("PlayerProfile/Level"));
				Assert.Equal("7", Text("PlayerProfile/Skills/attack/Value"));
				Assert.Equal("green_point", PlayerScene.Find("PlayerProfile/Online/Status").GetComponent<UISprite>().spriteName);
				Assert.Contains("POST v1/player/info/", game.ServerLog());
				Assert.Contains("id=2", game.ServerLog());
				// Another player's logins stay on the server.
				string log = game.ServerLog();
				string answer = log.Substring(log.IndexOf("POST v1/player/info/"));
				answer = answer.Substring(answer.IndexOf("->"));
				Assert.DoesNotContain("auth_key", answer.Substring(0, answer.IndexOf('\n')));
				game.Run("click PlayerProfile/Buttons/BtnBack");
				game.WaitFor("the profile closed", () => PlayerScene.Find("PlayerProfile") == null);
			}
		}

		/// <summary>
		/// The online list's row of the player, or null.
		/// </summary>
		private static string RowOf(string name)
		{
			GameObject table = PlayerScene.Find("bnm/Scroll/Table");
			if (table == null)
			{
				return null;
			}
			foreach (Transform row in table.transform)
			{
				Transform label = row.Find("Name");
				if (label != null && label.GetComponent<UILabel>().text == name)
				{
					return row.name;
				}
			}
			return null;
		}
	}
}
