// The guild, settings, tutorial and shortcut-bar jobs, driven through the Player's own scene and commands against
// the server stand-in. The guild's screens open only where the server's environment label is "test" (the stand-in's
// start setting GAMESERVER_ENVIRONMENT); founding a guild takes level 10 (GAMESERVER_START_LEVEL). Other players are
// made with the requests a client sends.
using System;
using System.Text.Json;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tests share no fields. Each one starts its own session through Enter, and the helpers
	/// below read the scene through PlayerScene.Find, so every path string must match the live
	/// hierarchy exactly.
	/// </summary>
	public class GuildSettingsTests
	{
		/// <summary>
		/// Without the "test" setting the environment label stays "local". The guild button must
		/// then bring up only a dialog: no bmn window is built and no request under guild/ reaches
		/// the server.
		/// </summary>
		[Fact]
		public void GuildIsClosedUnlessTheServerSaysTest()
		{
			// When InFreshGame returns true, the test returns at once and passes without checking
			// anything; every test here opens this way.
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter())
			{
				Assert.Equal("local", Text("Environment/Label"));
				game.Run("click VillagePanorama/Panel/Guild");
				// Text gives an empty string for a missing label, so waiting for a non-empty
				// description also waits for the dialog to exist.
				game.WaitFor("the closed guild's dialog", () => Text("dlg_76/Description").Length > 0);
				Assert.Equal("The guilds are closed for now.", Text("dlg_76/Description"));
				Assert.Null(PlayerScene.Find("bmn"));
				// The check covers every guild/ POST in the server's log, not only guild/create/.
				Assert.DoesNotContain("POST guild/", game.ServerLog());
			}
		}

		[Fact]
		public void FindsAGuildAsksToJoinAndFoundsOneWithAFlagOfItsOwn()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// Starting at level 10 lets a brand-new guest found a guild without first levelling
			// up.
			using (GameSession game = Enter("GAMESERVER_ENVIRONMENT", "test", "GAMESERVER_START_LEVEL", "10"))
			{
				string keeper = OtherHero("Keeper");
				// The other player founds Keepers before the hero does anything, which makes it
				// guild 1; that is why the join request below carries guild_id=1.
				GameSession.Post("guild/create/", keeper, "name", "Keepers", "desc", "Old friends", "flag", "1211010f");
				Assert.Equal("test", Text("Environment/Label"));

				game.Run("click VillagePanorama/Panel/Guild");
				string row = "bmn/Windows/List/Scroll/Table/Line(Clone)";
				game.WaitFor("the guild list", () => Text(row + "/Name") == "Keepers");
				// "1/5" is the founder alone, out of five places.
				Assert.Equal("1/5", Text(row + "/Members"));
				game.Run("click " + row + "/BtnRequest");
				// The request button's sprite switching to guild_ic_exit is the scene's only sign
				// that the request is pending.
				game.WaitFor("the pending request", () => Sprite(row + "/BtnRequest") == "guild_ic_exit");
				Assert.Contains("guild_id=1", game.LastRequest("guild/send_guild_request/"));

				game.Run("click bmn/Windows/List/BtnCreate");
				game.WaitFor("the form", () => PlayerScene.Find("bmn/Windows/Create/BtnCreate") != null);
				game.Run("click bmn/Windows/Create/Flag");
				game.WaitFor("the flag editor", () => PlayerScene.Find("bmo/Forms/Grid/03") != null);
				game.Run("click bmo/Forms/Grid/03");
				game.Run("click bmo/BtnOk");
				// Picking grid cell 03 and confirming puts fled_fform_3 on the form's first flag
				// layer, and the create request then carries flag=3.
				game.WaitFor("the form again", () => Sprite("bmn/Windows/Create/Flag/Layer1") == "fled_fform_3");
				game.Run("type bmn/Windows/Create/InputName Wolves");
				game.Run("click bmn/Windows/Create/BtnCreate");
				// The hall and the founding dialog arrive together; both are awaited so the
				// dialog's text is read only once it is set.
				game.WaitFor("the guild's hall", () => PlayerScene.Find("bmh/BtnBarracks") != null && Text("dlg_212/Description").Length > 0);
				Assert.Equal("Your guild Wolves is founded!", Text("dlg_212/Description"));
				string create = game.LastRequest("guild/create/");
				Assert.Contains("name=Wolves", create);
				Assert.Contains("flag=3", create);
				// The price (10 shrooms) is paid.
				Assert.Equal("0", Text("HudObjectName/Hud/Shrooms/Label"));
			}
		}

		[Fact]
		public void LeaderTakesInAPlayerWhoAskedToJoin()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter("GAMESERVER_ENVIRONMENT", "test", "GAMESERVER_START_LEVEL", "10"))
			{
				// FoundGuild leaves the hero in the hall with the founding dialog closed, which
				// every later guild step relies on.
				FoundGuild(game, "Wolves");
				// Rover is made after the hero, so Rover is user 2 and the accept request names
				// user_id=2.
				GameSession.Post("guild/send_guild_request/", OtherHero("Rover"), "guild_id", "1");

				game.Run("click bmh/BtnBarracks");
				game.WaitFor("the barracks", () => Text("bmj/Windows/Members/Count") == "1/5");
				game.Run("click bmj/Windows/Members/Tabs/Requests");
				string row = "bmj/Windows/Members/Requests/Scroll/Table/Request(Clone)";
				game.WaitFor("the request", () => Text(row + "/Name") == "Rover");
				game.Run("click " + row + "/BtnAccept");
				// The accept button asks first; the count only moves from 1/5 to 2/5 after Button0
				// of this question is clicked.
				game.WaitFor("the question", () => Text("dlg_1879/Description") == "Take Rover into the guild?");
				game.Run("click dlg_1879/Buttons/Button0");
				game.WaitFor("the new member", () => Text("bmj/Windows/Members/Count") == "2/5");
				Assert.Contains("user_id=2", game.LastRequest("guild/accept_guild_request/"));

				game.Run("click bmj/Windows/Members/Tabs/Members");
				// Only active rows count, so the list must show exactly the founder and Rover.
				game.WaitFor("the members", () => CountRows("bmj/Windows/Members/List/Scroll/Table") == 2);
			}
		}

		[Fact]
		public void WallsAreRaisedWithTheTreasurysGoldAndTheHqRenamesTheGuild()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter("GAMESERVER_ENVIRONMENT", "test", "GAMESERVER_START_LEVEL", "10"))
			{
				FoundGuild(game, "Wolves");

				// An empty treasury can't pay the walls' next level: the client says so and sends nothing.
				game.Run("click bmh/BtnWalls");
				game.WaitFor("the walls", () => Text("bmm/Info") == "Walls level 0: defence 0");
				game.WaitFor("the walls' levels", () => PlayerScene.Find("bmm/Scroll/Table/Item_00") != null);
				game.Run("click bmm/BtnUpgrade");
				game.WaitFor("the short treasury", () => Text("dlg_227/Description").Length > 0);
				Assert.Equal("The treasury has too little gold to raise the Wall to level 1.", Text("dlg_227/Description"));
				// LastRequest returns an empty string when no such request was made, so this shows
				// the refusal came from the client alone.
				Assert.Equal(string.Empty, game.LastRequest("guild/upgrade/"));
				game.Run("click dlg_227/Buttons/Button0");

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the hall", () => PlayerScene.Find("bmh/BtnTreasury") != null);
				// The slider is 200 pixels long and starts in its middle, so 110 pixels run past
				// its end. The whole purse goes in, leaving 0 gold and sending money1=100.
				Contribute(game, 110);
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == "0");
				Assert.Contains("money1=100", game.LastRequest("guild/put_money/"));

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the hall", () => PlayerScene.Find("bmh/BtnWalls") != null);
				game.Run("click bmh/BtnWalls");
				game.WaitFor("the walls", () => PlayerScene.Find("bmm/BtnUpgrade") != null);
				game.Run("click bmm/BtnUpgrade");
				// With 100 gold in the treasury the wall rises to level 1 with defence 5, and the
				// request names building=guild_wall.
				game.WaitFor("the raised walls", () => Text("bmm/Info") == "Walls level 1: defence 5");
				Assert.Contains("building=guild_wall", game.LastRequest("guild/upgrade/"));

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the hall", () => PlayerScene.Find("bmh/BtnHq") != null);
				game.Run("click bmh/BtnHq");
				game.WaitFor("the headquarters' upgrades", () => PlayerScene.Find("bmp/Windows/Upgrades/Scroll/Table/Item_00") != null);
				game.Run("click bmp/Tabs/Edit");
				game.WaitFor("the guild's form", () => PlayerScene.Find("bmp/Windows/Edit/BtnSave") != null);
				// Typing adds to the name already in the field, so "Den" after "Wolves" gives
				// "WolvesDen". That name is then looked for in the update answer and in the guild
				// list.
				game.Run("type bmp/Windows/Edit/InputName Den");
				game.Run("click bmp/Windows/Edit/BtnSave");
				game.WaitFor("the new name", () => game.LastAnswer("guild/update/").Contains("\"name\":\"WolvesDen\""));
				game.Run("click bmp/Tabs/Guilds");
				game.WaitFor("the guild list", () => Text("bmp/Windows/Guilds/Scroll/Table/Line(Clone)/Name") == "WolvesDen");
			}
		}

		[Fact]
		public void TreasuryGuildChatAndInfoBoardShowWhatTheMembersDid()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter("GAMESERVER_ENVIRONMENT", "test", "GAMESERVER_START_LEVEL", "10"))
			{
				// The returned creator name is used below to find the hero's rows in the treasury
				// log, the chat's online list and the message label.
				string name = FoundGuild(game, "Wolves");

				// Dragging 50 pixels from the middle pays 30 of the hero's 100 gold: the purse
				// then shows 70 and the treasury 30.
				Contribute(game, 50);
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == "70");
				game.WaitFor("the treasury", () => Text("bml/Windows/Contribute/Treasury").Contains(" 30[-] [i:i_gold]"));
				game.Run("click bml/Tabs/Log");
				string row = "bml/Windows/Log/Scroll/Table/Line(Clone)";
				game.WaitFor("the contributions", () => Text(row + "/Name") == name);
				Assert.Contains("30", Text(row + "/Gold"));

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the hall", () => PlayerScene.Find("bmh/BtnHq") != null);
				game.Run("click bmh/BtnHq");
				game.WaitFor("the headquarters", () => PlayerScene.Find("bmp/Tabs/War") != null);
				game.Run("click bmp/Tabs/War");
				game.WaitFor("the war tab", () => PlayerScene.Find("bmp/Windows/War/BtnChat") != null);
				game.Run("click bmp/Windows/War/BtnChat");
				// Online rows are named "0_" followed by the player's name, so the chat is ready
				// once the hero's own row is there.
				game.WaitFor("the guild chat", () => PlayerScene.Find("GetCurrentScreen/Chat/Online/Scroll/Table/0_" + name) != null);
				game.Run("type GetCurrentScreen/Chat/Input Hello guild");
				game.Run("click GetCurrentScreen/Chat/BtnSend");
				game.WaitFor("the message sent", () => game.LastRequest("guild_chat/post_message/").Contains("message=Hello guild"));
				game.Run("click bmp/Windows/War/BtnChat");
				// The first message's row is 0000000001, and its label ends with the sender's
				// name, a colour reset and the text.
				game.WaitFor("the message", () => Text("GetCurrentScreen/Chat/Messages/Scroll/Table/0000000001/Label").EndsWith(name + "[-] Hello guild", StringComparison.Ordinal));

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the hall", () => PlayerScene.Find("bmh/BtnInfoBoard") != null);
				game.Run("click bmh/BtnInfoBoard");
				// Each event's row is named by its time.
				game.WaitFor("the info board", () => CountRows("bmk/Windows/Events/Scroll/Table") == 1);
				// A row named by its time can't be found by path, so the single event row is
				// reached by its index 0 and its Long label read.
				string text = PlayerScene.Find("bmk/Windows/Events/Scroll/Table").transform.GetChild(0).Find("Long").GetComponent<UILabel>().text;
				Assert.Contains("into the treasury", text);
				Assert.Contains("30", text);
			}
		}

		[Fact]
		public void GuildChatShowsThePageAndNewMessagesInBothChats()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter("GAMESERVER_ENVIRONMENT", "test", "GAMESERVER_START_LEVEL", "10"))
			{
				FoundGuild(game, "Wolves");
				// The hero's messages from another device.
				string hs = game.LastRequest("guild/create/").Split("hs=")[1].Split(' ')[0];
				GameSession.Post("guild_chat/post_message/", hs, "message", "One");
				GameSession.Post("guild_chat/post_message/", hs, "message", "Two");

				game.Run("click bmh/BtnHq");
				game.WaitFor("the war tab", () => PlayerScene.Find("bmp/Tabs/War") != null);
				game.Run("click bmp/Tabs/War");
				game.Run("click bmp/Windows/War/BtnChat");
				string table = "GetCurrentScreen/Chat/Messages/Scroll/Table";
				// The two messages posted before the chat opened make up its first page, and "Two"
				// is in row 0000000002.
				game.WaitFor("the page", () => CountRows(table) == 2);
				Assert.EndsWith("[-] Two", Text(table + "/0000000002/Label"));
				GameSession.Post("guild_chat/post_message/", hs, "message", "Three");
				// "Three" is posted while the chat is open and must appear without any click.
				game.WaitFor("the new message", () => CountRows(table) == 3);
				// The private button opens a separate message window, whose back button closes it
				// again before the main chat is opened.
				game.Run("click GetCurrentScreen/Chat/BtnPrivate");
				game.WaitFor("the private message's window", () => PlayerScene.Find("GetChatPanel/InputMessage") != null);
				game.Run("click GetChatPanel/Buttons/BtnBack");

				game.Run("click HudObjectName/Hud/BtnChat");
				// The main chat opens with a rules dialog, and its Button0 is clicked before the
				// guild tab is chosen.
				game.WaitFor("the chat rules", () => PlayerScene.Find("dlg_2094/Buttons/Button0") != null);
				game.Run("click dlg_2094/Buttons/Button0");
				game.Run("click blp/TabsGuild/TabGuild");
				game.WaitFor("the guild tab", () => CountRows("blp/Windows/Guild/Messages/Scroll/Table") == 3);
				// Opened again, the chat is on the guild tab when its first page comes.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the chat closed", () => PlayerScene.Find("blp") == null);
				game.Run("click HudObjectName/Hud/BtnChat");
				game.WaitFor("the guild tab again", () => CountRows("blp/Windows/Guild/Messages/Scroll/Table") == 3);
				// The one-second wait gives a late failure time to be reported; no
				// log_client_error request may have been made by then.
				game.Run("wait 1");
				Assert.Equal(string.Empty, game.LastRequest("log_client_error/"));
			}
		}

		[Fact]
		public void SettingsAreSentToTheServerOrKeptOnTheDevice()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter())
			{
				game.Run("click HudObjectName/Hud/BtnSettings");
				game.WaitFor("the settings", () => PlayerScene.Find("GetMenuPanelName/CheckBoxFriends") != null);
				// A new hero starts with the friends setting on and English as the chosen
				// language.
				Assert.True(Checked("GetMenuPanelName/CheckBoxFriends"));
				Assert.Equal("English", Text("GetMenuPanelName/Languages/Grid/00MenuLocale/Check/Label"));

				game.Run("click GetMenuPanelName/CheckBoxFriends");
				// Unchecking friends goes to the server as opt=0, while music and sound volume are
				// kept only in PlayerPrefs under isEnableMusic and FXVolume.
				game.WaitFor("the friends setting sent", () => game.LastRequest("player/change_is_friendly/").Contains("opt=0"));
				game.Run("click GetMenuPanelName/CheckBoxMusic");
				game.Run("drag GetMenuPanelName/SliderSounds -50 0");
				Assert.Equal(0, PlayerPrefs.GetInt("isEnableMusic"));
				// Dragging the sound slider 50 pixels left stores a volume of 25, compared to two
				// decimal places.
				Assert.Equal(25f, PlayerPrefs.GetFloat("FXVolume"), 2);
				game.Run("click GetMenuPanelName/BtnClose");
				game.WaitFor("the settings closed", () => PlayerScene.Find("GetMenuPanelName") == null);

				// Opened again, the menu shows what was chosen; the friends setting comes back from the server.
				game.Run("click HudObjectName/Hud/BtnSettings");
				game.WaitFor("the settings", () => PlayerScene.Find("GetMenuPanelName/CheckBoxFriends") != null);
				// The half-second wait gives the menu time to take the friends setting back from
				// the server before the boxes are read.
				game.Run("wait 0.5");
				Assert.False(Checked("GetMenuPanelName/CheckBoxFriends"));
				Assert.False(Checked("GetMenuPanelName/CheckBoxMusic"));
				Assert.True(Checked("GetMenuPanelName/CheckBoxSound"));
			}
		}

		[Fact]
		public void RussianDownloadedAtTheStartIsChosenInTheSettings()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter())
			{
				// The Russian text file is already in the temporary cache when the village opens,
				// before the settings are touched.
				Assert.True(System.IO.File.Exists(Application.temporaryCachePath + "/resources/ru.txt"));
				game.Run("click HudObjectName/Hud/BtnSettings");
				game.WaitFor("the languages", () => PlayerScene.Find("GetMenuPanelName/Languages/Grid/01MenuLocale/Check") != null);
				// Choosing the row 01MenuLocale sends locale=ru and stores 30 under Locale in
				// PlayerPrefs.
				game.Run("click GetMenuPanelName/Languages/Grid/01MenuLocale/Check");
				game.WaitFor("the locale sent", () => game.LastRequest("player/set_locale/").Contains("locale=ru"));
				Assert.Equal(30, PlayerPrefs.GetInt("Locale"));
				game.Run("click GetMenuPanelName/BtnClose");
				game.Run("click VillagePanorama/Panel/Guild");
				// The closed-guild dialog then comes in Russian, so the new language takes effect
				// at once.
				game.WaitFor("the closed guild's dialog", () => Text("dlg_76/Description") == "Гильдии пока закрыты.");
			}
		}

		[Fact]
		public void TutorialLeadsANewHeroThroughTheVillageToTheMerchant()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter())
			{
				string[] texts =
				{
					"Welcome to your village! Tap to go on.",
					"Your hero lives here. Fight, trade and build to grow strong.",
					"Good gear wins fights, and the merchant sells it.",
					"Tap the merchant."
				};
				// Each of the first three texts moves on with a click on the tutorial panel after
				// a one-second wait. The fourth is left alone, since it waits for the merchant to
				// be tapped.
				for (int i = 0; i < texts.Length - 1; i++)
				{
					game.WaitFor("step " + i, () => Text("GetTutorGuiName/Panel/Text") == texts[i]);
					game.Run("wait 1");
					game.Run("click GetTutorialPanel");
				}
				game.WaitFor("the merchant's step", () => Text("GetTutorGuiName/Panel/Text") == texts[3]);
				Assert.NotNull(PlayerScene.Find("VillagePanorama/Panel/Merchant/tutor_merch/Arrow"));
				// Tapping the merchant's tutorial target opens the shop, which brings its own
				// steps.
				game.Run("click VillagePanorama/Panel/Merchant/tutor_merch");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName") != null);
				game.WaitFor("the merchant's steps", () => Text("GetTutorGuiName/Panel/Text") == "Here you buy weapons, armour and potions.");
				// Three more clicks finish the shop's steps. Together with the three village
				// clicks and the merchant's tap, that makes the seven set_tutorial_step requests
				// counted below.
				for (int i = 4; i < 7; i++)
				{
					game.Run("wait 1");
					game.Run("click GetTutorialPanel");
				}
				// Both the panel going away and the end_tutorial request are awaited, so the count
				// below runs after the last step was sent.
				game.WaitFor("the end of the tutorial", () => PlayerScene.Find("GetTutorialPanel") == null && game.ServerLog().Contains("POST player/end_tutorial/"));
				Assert.Equal(7, game.CountOf("POST player/set_tutorial_step/"));
				Assert.Contains("\"in_tutorial\":false", game.LastAnswer("player/end_tutorial/"));
			}
		}

		[Fact]
		public void TutorialCanBeLeftAtAnyStep()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = Enter())
			{
				game.WaitFor("the tutorial", () => Text("GetTutorGuiName/Panel/Text").Length > 0);
				// The close button asks first; Button0 of that question ends the tutorial at its
				// first step.
				game.Run("click GetTutorGuiName/BtnClose");
				game.WaitFor("the question", () => Text("dlg_50401/Description").Length > 0);
				game.Run("click dlg_50401/Buttons/Button0");
				game.WaitFor("the end of the tutorial", () => PlayerScene.Find("GetTutorialPanel") == null && game.ServerLog().Contains("POST player/end_tutorial/"));
				Assert.Null(PlayerScene.Find("GetTutorGuiName"));
			}
		}

		[Fact]
		public void ShortcutBarOfAnIPadJumpsToItsScreens()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// On an iPad: a screen narrower than the game's 5:3 gets the bar below.
			Environment.SetEnvironmentVariable("UNITY_SCREEN_SIZE", "1024x768");
			GameSession game;
			try
			{
				game = Enter();
			}
			finally
			{
				// The variable is cleared in finally once Enter has returned or thrown, so the
				// iPad size can't carry over into later tests.
				Environment.SetEnvironmentVariable("UNITY_SCREEN_SIZE", null);
			}
			using (game)
			{
				game.WaitFor("the shortcut bar", () => PlayerScene.Find("short_panel/Bar/4_Item") != null && PlayerScene.Find("VillagePanorama") != null);
				// Out of the tutorial, the bar takes new keys.
				game.LeaveTutorial();
				// A new hero's bar holds arena in slot 0, a key labelled Stranger in slot 1 and
				// the merchant in slot 4, which opens the shop.
				Assert.Equal("arena", Sprite("short_panel/Bar/0_Item/View/Icon"));
				Assert.Equal("Stranger", Text("short_panel/Bar/1_Item/View/Label"));
				Assert.Equal("merchant", Sprite("short_panel/Bar/4_Item/View/Icon"));
				game.Run("click short_panel/Bar/4_Item");
				game.WaitFor("the merchant", () => PlayerScene.Find("GetShopScreenName") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => PlayerScene.Find("VillagePanorama") != null);

				// A key of the panel dragged onto a slot of the bar takes that slot's place.
				game.Run("click short_panel/Bar/BtnAdd");
				game.WaitFor("the keys", () => PlayerScene.Find("short_panel/AllKeys/cave") != null);
				// The cave key is dropped on slot 2 and replaces whatever key was there.
				game.Run("drag short_panel/AllKeys/cave short_panel/Bar/2_Item");
				game.WaitFor("the cave's key on the bar", () => Sprite("short_panel/Bar/2_Item/View/Icon") == "cave");
			}
		}

		#region Helpers

		/// <summary>
		/// A new guest in the village, the server stand-in started with the settings given (name, value, ...), the
		/// wheel of fortune's daily offer closed when it comes.
		/// </summary>
		private static GameSession Enter(params string[] environment)
		{
			// The settings come in name, value pairs and are handed on unchanged to the session,
			// which starts the server with them.
			GameSession game = new GameSession(environment);
			game.EnterVillageAsNewGuest();
			// The two seconds give the wheel of fortune's dialog time to come. If it hasn't come
			// by then, it is not closed here.
			game.Run("wait 2");
			if (PlayerScene.Find("dlg_147/Buttons/Button1") != null)
			{
				// Button1 closes the offer, and the wait makes sure the dialog is gone before the
				// caller's first click.
				game.Run("click dlg_147/Buttons/Button1");
				game.WaitFor("the offer closed", () => PlayerScene.Find("dlg_147") == null);
			}
			return game;
		}

		/// <summary>
		/// Founds a guild from the village as the hero; the hero's name. Ends in the guild's hall.
		/// </summary>
		private static string FoundGuild(GameSession game, string guild)
		{
			game.Run("click VillagePanorama/Panel/Guild");
			game.WaitFor("the guild list", () => PlayerScene.Find("bmn/Windows/List/BtnCreate") != null);
			game.Run("click bmn/Windows/List/BtnCreate");
			game.WaitFor("the form", () => PlayerScene.Find("bmn/Windows/Create/BtnCreate") != null);
			game.Run("type bmn/Windows/Create/InputName " + guild);
			game.Run("click bmn/Windows/Create/BtnCreate");
			game.WaitFor("the guild's hall", () => PlayerScene.Find("bmh/BtnBarracks") != null && Text("dlg_212/Description").Length > 0);
			game.Run("click dlg_212/Buttons/Button0");
			game.WaitFor("the dialog closed", () => PlayerScene.Find("dlg_212") == null);
			// The wait for guild/get_upgrade_data/, plus half a second, lets the upgrade tables
			// arrive before a caller opens the walls or the headquarters.
			game.WaitFor("the upgrade tables", () => game.ServerLog().Contains("POST guild/get_upgrade_data/"));
			game.Run("wait 0.5");
			// The recorded answer carries five characters before its JSON, which are cut off
			// before parsing; the name is read from vars[0].guild.creator_name.
			using (JsonDocument answer = JsonDocument.Parse(game.LastAnswer("guild/create/").Substring(5)))
			{
				return answer.RootElement.GetProperty("vars")[0].GetProperty("guild").GetProperty("creator_name").GetString();
			}
		}

		/// <summary>
		/// From the hall, pays gold into the treasury: the gold slider (200 pixels long) dragged from its middle.
		/// </summary>
		private static void Contribute(GameSession game, int pixels)
		{
			game.Run("click bmh/BtnTreasury");
			game.WaitFor("the treasury", () => PlayerScene.Find("bml/Windows/Contribute/SliderGold") != null);
			// The drag is a pixel offset along x from where the slider stands, so a negative value
			// would lower the amount.
			game.Run("drag bml/Windows/Contribute/SliderGold " + pixels + " 0");
			game.Run("click bml/Windows/Contribute/BtnContribute");
		}

		private static string Text(string path)
		{
			GameObject label = PlayerScene.Find(path);
			// A missing object gives an empty string rather than throwing, so WaitFor conditions
			// can poll before the label exists.
			return label == null ? string.Empty : label.GetComponent<UILabel>().text;
		}

		private static string Sprite(string path)
		{
			GameObject sprite = PlayerScene.Find(path);
			// A missing object gives an empty string, so a comparison with a sprite name is simply
			// false until the object appears.
			return sprite == null ? string.Empty : sprite.GetComponent<UISprite>().spriteName;
		}

		private static bool Checked(string path)
		{
			// Unlike Text, this has no null check: the checkbox must already be in the scene, or
			// the call throws NullReferenceException.
			return PlayerScene.Find(path).GetComponent<UICheckbox>().isChecked;
		}

		private static int CountRows(string path)
		{
			GameObject table = PlayerScene.Find(path);
			int rows = 0;
			if (table != null)
			{
				// Only active children count, so hidden rows kept in the table are left out; a
				// missing table gives 0.
				foreach (Transform row in table.transform)
				{
					if (row.gameObject.activeSelf)
					{
						rows++;
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Another player: a guest whose hero is made as the game makes one (init/, then set_skin/); its session id.
		/// </summary>
		private static string OtherHero(string name)
		{
			// Post returns the parsed answer, whose init.hs is the new guest's session id. No
			// session is passed for init, since the guest has none yet.
			string hs = GameSession.Post("init/", null, "type", "guest").GetProperty("init").GetProperty("hs").GetString();
			// set_skin gives the hero its name, race 1 and gender m. After this the hero can found
			// a guild or ask to join one.
			GameSession.Post("player/set_skin/", hs, "name", name, "race", "1", "gender", "m");
			return hs;
		}

		#endregion
	}
}
