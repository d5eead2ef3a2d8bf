// The fair and social jobs (the fair and its games and tournaments, chat, support, who is online, the info board,
// friends, gifts, the tasks page), each played from the village through the Player's own commands against the
// server stand-in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every test returns with no checks when GameSession.InFreshGame(this) is true. Otherwise it
	/// drives one session through Run commands on scene paths and waits with WaitFor. It then
	/// checks labels, the session's Output, the server log, or what a second player made with
	/// OtherPlayer sees.
	/// </summary>
	public class FairSocialTests
	{
		/// <summary>
		/// A session in the village; the server stand-in starts with the given environment (e.g. GAMESERVER_START_LEVEL).
		/// </summary>
		private static GameSession EnterVillage(params string[] environment)
		{
			GameSession game = new GameSession(environment);
			game.EnterVillageAsNewGuest();
			// The caller owns the session and must dispose it, and every test holds it in a using
			// block; environment entries go in as name, value pairs, as in
			// EnterVillage("GAMESERVER_START_LEVEL", "3").
			return game;
		}

		/// <summary>
		/// Another player on the same server stand-in, played through the server's own commands (init/ as a guest,
		/// player/set_skin/ for the hero), as a second device would.
		/// </summary>
		private sealed class OtherPlayer
		{
			/// <summary>
			/// One HttpClient serves every OtherPlayer and every request they make.
			/// </summary>
			private static readonly HttpClient m_Http = new HttpClient();
			private readonly string m_Base;
			internal readonly string Hs;
			internal readonly int Id;
			internal readonly string Name;

			internal OtherPlayer(string name)
			{
				GameConfig config = GameConfig.Read();
				// The base URL of the host the game's own config makes active, so both players
				// talk to the same server.
				m_Base = config.Hosts[config.ActiveHost];
				// Hs is still null during this first post, so init/ goes out without the ?hs=
				// query; every later Post carries the key this answer gives.
				JsonElement init = Post("init/", "type", "guest").GetProperty("vars").GetProperty("init");
				Hs = init.GetProperty("hs").GetString();
				Id = init.GetProperty("current_user").GetProperty("user").GetProperty("id").GetInt32();
				// The id is appended, so players made with the same name, such as the nine
				// Archers, still get distinct names the tests can tell apart.
				Name = name + Id;
				// Gives the guest a hero with that name; the tests look for Name in lists, chat
				// lines and results.
				Post("player/set_skin/", "name", Name, "race", "1", "gender", "m", "head", "0", "body", "0");
			}

			/// <summary>
			/// A command of this player: the form's fields as key, value pairs; the answer's JSON.
			/// </summary>
			internal JsonElement Post(string path, params string[] fields)
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				// Fields must come in key, value pairs: with an odd count, fields[i + 1] runs past
				// the end and throws. A repeated key keeps its last value.
				for (int i = 0; i < fields.Length; i += 2)
				{
					form[fields[i]] = fields[i + 1];
				}
				string url = m_Base + path + (Hs == null ? string.Empty : "?hs=" + Hs);
				// Blocks on .Result, so each Post is finished on the server before the test goes
				// on; the tests rely on this to have Bob's lines in place before the chat opens.
				HttpResponseMessage answer = m_Http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
				return JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
			}
		}

		private static string Text(string path)
		{
			// Calls GetComponent on whatever Find gives, so callers first wait for the path to
			// exist, as the tests do with their null checks.
			return PlayerScene.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Closes the wheel of fortune's daily offer when it is shown.
		/// </summary>
		private static void CloseWheelOffer(GameSession game)
		{
			// Asks up to ten times with wait 1 while the offer's Button1 is absent, then goes on
			// either way, so a session where no offer appears still proceeds.
			for (int i = 0; i < 10 && PlayerScene.Find("dlg_147/Buttons/Button1") == null; i++)
			{
				game.Run("wait 1");
			}
			// Button1 is the dismissing button; WheelOfFortuneGivesItsPrizeOnceADay clicks Button0
			// instead and gets the wheel.
			if (PlayerScene.Find("dlg_147/Buttons/Button1") != null)
			{
				game.Run("click dlg_147/Buttons/Button1");
			}
		}

		[Fact]
		public void FairLeadsToItsGamesAndTournaments()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Fair");
				game.WaitFor("the fair", () => PlayerScene.Find("blr/BtnGames") != null);
				game.Run("click blr/BtnGames");
				game.WaitFor("the fair's games", () => PlayerScene.Find("bls/Games/Grid/Shell") != null);
				Assert.NotNull(PlayerScene.Find("bls/Games/Grid/Fortune"));
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the fair again", () => PlayerScene.Find("blr/BtnTournaments") != null);
				game.Run("click blr/BtnTournaments");
				game.WaitFor("the tournaments", () => PlayerScene.Find("blt") != null);
			}
		}

		[Fact]
		public void WheelOfFortuneGivesItsPrizeOnceADay()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				// Unlike the other tests, this one takes the offer with Button0 instead of closing
				// it.
				game.WaitFor("the wheel's offer", () => PlayerScene.Find("dlg_147/Buttons/Button0") != null);
				game.Run("click dlg_147/Buttons/Button0");
				// Waits for the wheel's BoxCollider to stop being a trigger as well as for the
				// wheel to exist. This class uses the same readiness check before clicking the
				// bow, the tabs, the shells and the Go button.
				game.WaitFor("the wheel", () => PlayerScene.Find("FortunePanel/Wheel") != null && !PlayerScene.Find("FortunePanel/Wheel").GetComponent<BoxCollider>().isTrigger);
				// The purse before the spin, read from the HUD labels, is the baseline for the
				// prize check below.
				int gold = int.Parse(Text("HudObjectName/Hud/Gold/Label"));
				int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click FortunePanel/Wheel");
				game.WaitFor("the prize", () => PlayerScene.Find("GetFreePanel/BtnOk") != null || PlayerScene.Find("dlg_1904/Buttons/Button0") != null);

				// The slot the wheel stopped on (key 1..8) is the prize that went to the hero.
				Match stop = Regex.Match(game.ServerLog(), "\"key\":(\\d)");
				// Regex.Match takes the first match in the whole log, so no earlier answer may
				// hold "key" followed by a digit.
				Assert.True(stop.Success);
				int[] gold_prizes = { 50, 0, 0, 0, 100, 0, 20, 0 };
				int[] shroom_prizes = { 0, 0, 2, 0, 0, 0, 0, 5 };
				// Keys are 1-based and the tables 0-based: key 5 gives slot 4, which pays 100 gold
				// and no shrooms.
				int slot = int.Parse(stop.Groups[1].Value) - 1;
				// Both labels must match in the same check: with 120 gold and key 1, for example,
				// the gold label must read 170 while shrooms stay as they were.
				game.WaitFor("the new purse", () => Text("HudObjectName/Hud/Gold/Label") == (gold + gold_prizes[slot]).ToString()
					&& Text("HudObjectName/Hud/Shrooms/Label") == (shrooms + shroom_prizes[slot]).ToString());
				// Only slot 3 (key 4), whose gold and shroom prizes are both 0, shows dlg_1904.
				// Every other slot shows GetFreePanel, and the branch below closes whichever
				// appeared.
				Assert.Equal(slot == 3, PlayerScene.Find("dlg_1904") != null);

				// Back at the fair's games, the wheel waits for tomorrow.
				if (slot != 3)
				{
					game.Run("click GetFreePanel/BtnOk");
				}
				else
				{
					game.Run("click dlg_1904/Buttons/Button0");
				}
				game.WaitFor("the village", () => PlayerScene.Find("VillagePanorama/Panel/Fair") != null);
				game.Run("click VillagePanorama/Panel/Fair");
				game.WaitFor("the fair", () => PlayerScene.Find("blr/BtnGames") != null);
				game.Run("click blr/BtnGames");
				game.WaitFor("the fair's games", () => PlayerScene.Find("bls/Games/Grid/Fortune/Timer") != null);
				// StartsWith pins the hours and minutes, so the check passes only while the timer
				// reads 23:59, within the first minute after the spin.
				game.WaitFor("the timer", () => Text("bls/Games/Grid/Fortune/Timer").StartsWith("Next spin in 23:59:"));
				game.Run("click bls/Games/Grid/Fortune");
				// The check reads the session's Output, which must say the spent wheel takes no
				// touch.
				Assert.Contains("takes no touch", game.Output.ToString());
			}
		}

		/// <summary>
		/// The name of the active row of the table whose label (a child of the row) says the text, or null.
		/// </summary>
		private static string Row(string table, string label, string text)
		{
			// The label is looked up under each direct child of the table; inactive rows are
			// skipped, and the first row whose label matches wins.
			GameObject rows = Find(table);
			if (rows == null)
			{
				return null;
			}
			foreach (Transform row in rows.transform)
			{
				// The Find check comes first, so rows without that label are passed over instead
				// of reaching Text.
				if (row.gameObject.activeInHierarchy && Find(table + "/" + row.name + "/" + label) != null && Text(table + "/" + row.name + "/" + label) == text)
				{
					return row.name;
				}
			}
			return null;
		}

		private static GameObject Find(string path)
		{
			return PlayerScene.Find(path);
		}

		/// <summary>
		/// A condition that asks the server stand-in: checked twice a second of the game, not every frame.
		/// </summary>
		private static Func<bool> Now(Func<bool> check)
		{
			// frames lives in the closure, so each delegate from Now keeps its own count, and
			// different waits don't share one.
			int frames = 0;
			// check runs only on calls 15, 30, 45 and so on; on every other call the && skips it
			// and the delegate answers false.
			return () => ++frames % 15 == 0 && check();
		}

		/// <summary>
		/// Whether one of the chat lines in a list of the answer (chat_messages.my_messages / all_messages) says it.
		/// </summary>
		private static bool HasLine(JsonElement answer, string list, string text)
		{
			// vars is read as an array, and every item is looked at, not only the first with
			// chat_messages.
			foreach (JsonElement item in answer.GetProperty("vars").EnumerateArray())
			{
				if (item.TryGetProperty("chat_messages", out JsonElement lines))
				{
					// GetProperty throws KeyNotFoundException if an item has chat_messages without
					// the named list; the first matching message returns true.
					foreach (JsonElement line in lines.GetProperty(list).EnumerateArray())
					{
						if (line.GetProperty("chat").GetProperty("message").GetString() == text)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The chat, from the HUD, its rules agreed to.
		/// </summary>
		private static void OpenChat(GameSession game)
		{
			// OpenChat waits for the rules dialog, so it expects that dialog every time the chat
			// opens from here; Button0 agrees to the rules.
			game.Run("click HudObjectName/Hud/BtnChat");
			game.WaitFor("the chat's rules", () => Find("dlg_2094/Buttons/Button0") != null);
			game.Run("click dlg_2094/Buttons/Button0");
			game.WaitFor("the chat", () => Find("blp/Windows/Chat/Input") != null);
		}

		[Fact]
		public void ChatCarriesPublicLinesAndPrivateMessages()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// Level 3 is needed to write in the chat, as ChatIsForLevelThreeAndUp shows.
			using (GameSession game = EnterVillage("GAMESERVER_START_LEVEL", "3"))
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				// Bob's line is posted before the chat opens, so it is the first line the chat
				// shows.
				bob.Post("chat/post_message/", "message", "Hello from Bob", "id_to", "0", "name_to", "", "page", "1");
				CloseWheelOffer(game);
				OpenChat(game);
				// Chat rows are named by a prefix and a ten-digit number in order: Bob's line is
				// 1_0000000001 and the player's own becomes 1_0000000002. Support letters use the
				// prefix 2_.
				game.WaitFor("Bob's line", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000001") != null);
				// The name carries colour markup, so [-] ends its colour just before the text.
				Assert.EndsWith(bob.Name + "[-] Hello from Bob", Text("blp/Windows/Chat/Scroll/Table/1_0000000001/Label"));

				game.Run("type blp/Windows/Chat/Input Hello Bob");
				game.Run("click blp/Windows/Chat/BtnSend");
				game.WaitFor("the player's line", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000002") != null);
				// Bob's own fetch finds the player's line among all_messages, so it reached the
				// server as a public line.
				Assert.True(HasLine(bob.Post("chat/get_messages/", "page", "1", "is_update", "1"), "all_messages", "Hello Bob"));

				// A click on Bob's line answers him; a private answer reaches only him.
				game.Run("click blp/Windows/Chat/Scroll/Table/1_0000000001");
				game.WaitFor("the message", () => Find("GetChatMessagePanel/InputMessage") != null);
				// The answer is addressed to Bob: his name is already in the name field.
				Assert.Equal(bob.Name, Text("GetChatMessagePanel/InputName/Label"));
				game.Run("click GetChatMessagePanel/Private");
				game.Run("type GetChatMessagePanel/InputMessage Just for you");
				game.Run("click GetChatMessagePanel/Buttons/BtnSend");
				// The condition posts to the server each time it runs, so Now runs it only every
				// fifteenth frame.
				game.WaitFor("the private message", Now(() => HasLine(bob.Post("chat/get_messages/", "page", "1", "is_update", "1"), "my_messages", "Just for you")));
				Assert.False(HasLine(bob.Post("chat/get_messages/", "page", "1", "is_update", "1"), "all_messages", "Just for you"));
				// The Private toggle sends private=1 with the message, as the server log shows.
				Assert.Contains("private=1", game.ServerLog());
			}
		}

		[Fact]
		public void ChatIsForLevelThreeAndUp()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// Without GAMESERVER_START_LEVEL the hero is below level 3, which the notice below
			// relies on.
			using (GameSession game = EnterVillage())
			{
				CloseWheelOffer(game);
				OpenChat(game);
				game.Run("type blp/Windows/Chat/Input Hello");
				game.Run("click blp/Windows/Chat/BtnSend");
				game.WaitFor("the notice", () => Find("dlg_218") != null);
				Assert.Equal("You can write in the chat from level 3.", Text("dlg_218/Description"));
				// The level check is made in the game, so no post reaches the server.
				Assert.DoesNotContain("POST chat/post_message/", game.ServerLog());
			}
		}

		[Fact]
		public void IgnoreListHidesAPlayerAndWhoIsInTheChat()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("GAMESERVER_START_LEVEL", "3"))
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				bob.Post("chat/post_message/", "message", "Hello", "id_to", "0", "name_to", "", "page", "1", "sc_id", "195");
				CloseWheelOffer(game);
				OpenChat(game);

				// Who is in the chat: the player and Bob.
				game.Run("click blp/Windows/Chat/BtnOnline");
				game.WaitFor("who is here", () => Find("GetChatOnlinePanel/Scroll/Table/User") != null);
				game.Run("show GetChatOnlinePanel");
				// show writes the panel into the session's Output; the name is looked for in that
				// text and the server log joined together.
				Assert.Contains(bob.Name, game.Output.ToString() + game.ServerLog());
				game.Run("click GetChatOnlinePanel/BtnBack");

				// Bob goes on the ignore list from his line.
				game.WaitFor("Bob's line", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000001") != null);
				game.Run("click blp/Windows/Chat/Scroll/Table/1_0000000001");
				game.WaitFor("the message", () => Find("GetChatMessagePanel/UserIgnore") != null);
				game.Run("click GetChatMessagePanel/UserIgnore");
				game.WaitFor("the question", () => Find("dlg_50201/Buttons/Button0") != null);
				game.Run("click dlg_50201/Buttons/Button0");
				// Waits on the server log for the answer that lists Bob's id as ignored.
				game.WaitFor("the ignore list", () => game.ServerLog().Contains("\"ignored_id\":" + bob.Id));

				// His new lines are not shown.
				bob.Post("chat/post_message/", "message", "Do you hear me?", "id_to", "0", "name_to", "", "page", "1");
				game.Run("type blp/Windows/Chat/Input Anyone there?");
				game.Run("click blp/Windows/Chat/BtnSend");
				// The player's line arrives as row 3, and row 2, which Bob's new line would have
				// filled, never appears.
				game.WaitFor("the player's line", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000003") != null);
				Assert.Null(Find("blp/Windows/Chat/Scroll/Table/1_0000000002"));

				// The ignore list shows him; a click takes him off it.
				game.Run("click blp/Windows/Chat/BtnIgnoreList");
				// Line(Clone) is the single ignore-list line; with one ignored player the path is
				// unique.
				game.WaitFor("the list", () => Find("GetIgnoreListPanel/Scroll/Table/Line(Clone)/Name") != null);
				Assert.Equal(bob.Name, Text("GetIgnoreListPanel/Scroll/Table/Line(Clone)/Name"));
				game.Run("click GetIgnoreListPanel/Scroll/Table/Line(Clone)/BtnDelete");
				// Both must hold: the delete went to the server, and the line left the panel.
				game.WaitFor("the empty list", () => game.ServerLog().Contains("POST chat/del_from_ignore/") && Find("GetIgnoreListPanel/Scroll/Table/Line(Clone)") == null);
			}
		}

		[Fact]
		public void ModeratorClosesTheChatToAPlayer()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// GAMESERVER_MODERATORS is 1, the id the friendship and gift tests send to for the
			// player; with it, Bob's line shows the SpriteModer button used below.
			using (GameSession game = EnterVillage("GAMESERVER_START_LEVEL", "3", "GAMESERVER_MODERATORS", "1"))
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				bob.Post("chat/post_message/", "message", "Spam spam spam", "id_to", "0", "name_to", "", "page", "1");
				CloseWheelOffer(game);
				OpenChat(game);
				game.WaitFor("Bob's line", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000001/SpriteModer") != null);
				game.Run("click blp/Windows/Chat/Scroll/Table/1_0000000001/SpriteModer");
				game.WaitFor("the ban", () => Find("GetBanDialogPanel/Buttons/BtnBan") != null);
				Assert.Contains(bob.Name, Text("GetBanDialogPanel/Info"));
				game.Run("click GetBanDialogPanel/Buttons/BtnBan");
				// The ban's note is the chat's second line, after Bob's.
				game.WaitFor("the chat's note", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000002") != null);
				Assert.Contains("closed the chat to", Text("blp/Windows/Chat/Scroll/Table/1_0000000002/Label"));

				// Bob can't write for an hour.
				JsonElement refused = bob.Post("chat/post_message/", "message", "Hello?", "id_to", "0", "name_to", "", "page", "1");
				// The refusal comes in Bob's own answer as vars.errorID.
				Assert.Equal(13100, refused.GetProperty("vars").GetProperty("errorID").GetInt32());
			}
		}

		[Fact]
		public void SupportLetterFromTheTasksPage()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Tasks");
				game.WaitFor("the tasks", () => Find("blq/Grid") != null);
				game.Run("show blq/Grid");
				// show writes the grid into Output, where the task's name and its quoted "50%" are
				// matched as text.
				Assert.Contains("Spin the wheel of fortune", game.Output.ToString());
				Assert.Contains("\"50%\"", game.Output.ToString());

				// The feedback button goes through the same rules dialog as OpenChat but opens the
				// Feedback window.
				game.Run("click blq/BtnFeedback");
				game.WaitFor("the chat's rules", () => Find("dlg_2094/Buttons/Button0") != null);
				game.Run("click dlg_2094/Buttons/Button0");
				game.WaitFor("the support letters", () => Find("blp/Windows/Feedback/Input") != null);
				game.Run("type blp/Windows/Feedback/Input My sword is gone");
				game.Run("click blp/Windows/Feedback/BtnSend");
				// Support letters are rows with the prefix 2_, numbered the same way as the
				// chat's.
				game.WaitFor("the letter", () => Find("blp/Windows/Feedback/Scroll/Table/2_0000000001") != null);
				Assert.Contains("My sword is gone", Text("blp/Windows/Feedback/Scroll/Table/2_0000000001/Label"));
				Assert.Contains("letter to support from", game.ServerLog());
			}
		}

		/// <summary>
		/// The archery tournaments, from the village through the fair.
		/// </summary>
		private static void OpenArchery(GameSession game)
		{
			game.Run("click VillagePanorama/Panel/Fair");
			game.WaitFor("the fair", () => Find("blr/BtnArchery") != null);
			game.Run("click blr/BtnArchery");
			// The Bet label is filled in after the window appears, so the wait also needs it
			// non-empty before anything reads it.
			game.WaitFor("the tournaments", () => Find("bon/Windows/Play/Bet") != null && Text("bon/Windows/Play/Bet").Length > 0);
		}

		/// <summary>
		/// Another player joins the first gold tournament (10 gold, 5 tokens) and shoots.
		/// </summary>
		private static void JoinAndShoot(OtherPlayer player, string shots)
		{
			// Always joins tournament 1; the round's id is read from the second element of vars
			// and used for the score.
			JsonElement joined = player.Post("v1/tournament/join/", "id", "1");
			int round = joined.GetProperty("vars")[1].GetProperty("tournament").GetProperty("id").GetInt32();
			// shots goes to the server unchanged as score, and the tests read back points for it:
			// 3700 for 11112, 1600 for 1, 1000 for 2.
			player.Post("v1/tournament/submit_score/", "id", round.ToString(), "score", shots);
		}

		[Fact]
		public void ArcheryTournamentIsJoinedPlayedAndEnds()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("GAMESERVER_START_EXPERIENCE", "5"))
			{
				CloseWheelOffer(game);
				OpenArchery(game);
				Assert.Equal("Entry fee: [ebb31b]10[-] [i:i_gold]", Text("bon/Windows/Play/Bet"));
				game.Run("click bon/Windows/Play/BtnPlay");
				game.WaitFor("the bow", () => Find("GetGameBow/Arrows") != null);
				// The fee is taken as play starts: 90 on the HUD means 100 less the fee of 10.
				Assert.Equal("90", Text("HudObjectName/Hud/Gold/Label"));

				// Each touch shoots an arrow; the twentieth ends the game and the score goes to the server.
				for (int arrows = 20; arrows > 0; arrows--)
				{
					// Each shot also waits for the timer label to begin with 01: and for the bow's
					// collider to stop being a trigger.
					game.WaitFor("the bow ready", () => Text("GetGameBow/Timer").StartsWith("01:") && !Find("GetGameBow").GetComponent<BoxCollider>().isTrigger);
					game.Run("click GetGameBow");
					// arrows counts down from 20, and each pass waits for the label to read one
					// less, so the first pass expects 19 and the last expects 0.
					game.WaitFor("the arrow", () => Text("GetGameBow/Arrows") == (arrows - 1).ToString());
				}
				game.WaitFor("the score", () => Find("dlg_2112/Buttons/Button0") != null);
				Assert.Contains("POST v1/tournament/submit_score/", game.ServerLog());
				game.Run("click dlg_2112/Buttons/Button0");

				// Nine more players fill the tournament and shoot: it ends, and its results are open from the history.
				OtherPlayer winner = new OtherPlayer("Archer");
				JoinAndShoot(winner, "11112");
				for (int i = 0; i < 8; i++)
				{
					JoinAndShoot(new OtherPlayer("Archer"), "3");
				}
				game.WaitFor("the tournaments", () => Find("bon/Tabs/TabHistory") != null && !Find("bon/Tabs/TabHistory").GetComponent<BoxCollider>().isTrigger);
				game.Run("click bon/Tabs/TabHistory");
				// Waits until a row with an ArcheryRatingItemHandler and its results button
				// exists; that row's name gives the paths below.
				game.WaitFor("the results button", () => Find("bon/Windows/History/Scroll/Table") != null
					&& Find("bon/Windows/History/Scroll/Table").GetComponentInChildren<ArcheryRatingItemHandler>() != null
					&& Find("bon/Windows/History/Scroll/Table").GetComponentInChildren<ArcheryRatingItemHandler>().buttonResults != null);
				string row = Find("bon/Windows/History/Scroll/Table").GetComponentInChildren<ArcheryRatingItemHandler>().name;
				Assert.Contains("#1", Text("bon/Windows/History/Scroll/Table/" + row + "/Main"));
				game.Run("click bon/Windows/History/Scroll/Table/" + row + "/BtnResults");
				game.WaitFor("the results", () => Find("GetTournamentPanel/Scroll/Table/001/Name") != null);
				Assert.Equal(winner.Name, Text("GetTournamentPanel/Scroll/Table/001/Name"));
				// Rows are named by three-digit places, 001 to 010: the winner's 3700 first, 970
				// second, 0 last.
				Assert.Equal("3700", Text("GetTournamentPanel/Scroll/Table/001/Score"));
				Assert.Equal("970", Text("GetTournamentPanel/Scroll/Table/002/Score"));
				Assert.Equal("0", Text("GetTournamentPanel/Scroll/Table/010/Score"));
				// The winner took the first prize: 100 gold, less the bet of 10, and 50.
				JsonElement user = winner.Post("blank/").GetProperty("vars").GetProperty("current_user").GetProperty("user");
				Assert.Equal(140, user.GetProperty("money1").GetInt32());
			}
		}

		[Fact]
		public void ArcheryTournamentNeedsHealth()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("GAMESERVER_START_LEVEL", "50"))
			{
				// A zombie of level 50 knocks the hero out; the fight ends in its debriefing.
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Arena");
				game.WaitFor("the arena", () => Find("GetArena/Tabs/TabZombie") != null);
				game.Run("click GetArena/Tabs/TabZombie");
				game.WaitFor("the zombie's search", () => Find("GetArena/Windows/WinZombie/BtnFind") != null);
				game.Run("click GetArena/Windows/WinZombie/BtnFind");
				game.WaitFor("the zombie", () => Find("GetArena/Opponent/NameBg/Name") != null && Text("GetArena/Opponent/NameBg/Name") == "Zombie");
				game.Run("click GetArena/Opponent/BtnAttack");
				game.WaitFor("the debriefing", () => Find("GetPopupsPanel/Header") != null && Text("GetPopupsPanel/Header") == "You lost");
				// The trailing comma pins life to exactly 0, so a value such as 0.5 wouldn't pass.
				Assert.Contains("\"life\":0,", game.LastAnswer("v1/fight/attack_zombie/"));
				game.Run("click GetPopupsPanel/BtnOk");
				game.WaitFor("the arena again", () => Find("GetArena/Tabs") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => Find("VillagePanorama/Panel/Fair") != null);
				OpenArchery(game);
				game.Run("click bon/Windows/Play/BtnPlay");
				// The notice comes from the game itself, and no join is posted.
				game.WaitFor("the notice", () => Find("dlg_2160") != null);
				Assert.DoesNotContain("POST v1/tournament/join/", game.ServerLog());
			}
		}

		[Fact]
		public void WeeklyTournamentsAndTheArcheryRating()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				OtherPlayer first = new OtherPlayer("Archer");
				OtherPlayer second = new OtherPlayer("Archer");
				// The second archer joins and shoots before the first, so the order in the rating
				// below comes from the scores, not from the order of joining.
				JoinAndShoot(second, "2");
				JoinAndShoot(first, "11");
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/Fair");
				game.WaitFor("the fair", () => Find("blr/BtnTournaments") != null);
				game.Run("click blr/BtnTournaments");
				game.WaitFor("the tournaments", () => Find("blt/BtnWeekly") != null);
				game.Run("click blt/BtnWeekly");
				game.WaitFor("the weekly tournaments", () => Find("blu/Baloon/Label") != null);
				Assert.StartsWith("Weekly tournaments:", Text("blu/Baloon/Label"));
				game.Run("click blu/Tabs/TabRating");
				game.WaitFor("the weekly rating", () => Find("blu/Windows/Rating/Scroll/Table") != null);

				// The archery rating of the day: the best scores first.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the tournaments again", () => Find("blt/BtnArchery") != null);
				game.Run("click blt/BtnArchery");
				game.WaitFor("the tabs", () => Find("bon/Tabs/TabRating") != null && !Find("bon/Tabs/TabRating").GetComponent<BoxCollider>().isTrigger);
				game.Run("click bon/Tabs/TabRating");
				// Waiting for row 1 makes sure both rows exist; rows are named 0 and 1 from the
				// top.
				game.WaitFor("the rating", () => Find("bon/Windows/Rating/Scroll/Table/1/Name") != null);
				Assert.Equal(first.Name, Text("bon/Windows/Rating/Scroll/Table/0/Name"));
				// Both places are checked at once: row 0 reads 1 and row 1 reads 2.
				Assert.Equal("1" + "2", Text("bon/Windows/Rating/Scroll/Table/0/Place") + Text("bon/Windows/Rating/Scroll/Table/1/Place"));
				Assert.Equal(second.Name, Text("bon/Windows/Rating/Scroll/Table/1/Name"));
				Assert.Equal("1000", Text("bon/Windows/Rating/Scroll/Table/1/Score"));
			}
		}

		[Fact]
		public void OnlineListShowsThePlayersAndAsksFriendship()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				CloseWheelOffer(game);
				game.Run("click HudObjectName/Hud/BtnOnline");
				string row = null;
				// The lambda stores the matching line's name in row; since the loop doesn't stop
				// at the first match, the last match wins.
				game.WaitFor("Bob in the list", () =>
				{
					GameObject table = Find("bnm/Scroll/Table");
					foreach (OnlineLineHandler line in table == null ? new OnlineLineHandler[0] : table.GetComponentsInChildren<OnlineLineHandler>())
					{
						if (line.PlayerName.text == bob.Name)
						{
							row = line.name;
						}
					}
					// True only once Bob's line and its add button both exist.
					return row != null && Find("bnm/Scroll/Table/" + row + "/BtnAdd") != null;
				});
				// Two players online: the player and Bob.
				Assert.Equal("2", Text("HudObjectName/Hud/BtnOnline/Label"));
				game.Run("click bnm/Scroll/Table/" + row + "/BtnAdd");
				game.WaitFor("the request", () => Find("AddFriends/Buttons/BtnAdd") != null);
				Assert.Equal(bob.Name, Text("AddFriends/InputName/Label"));
				game.Run("click AddFriends/Buttons/BtnAdd");
				game.WaitFor("the request sent", () => Find("dlg_1332") != null);
				JsonElement friends = bob.Post("player/friends/", "page", "1").GetProperty("vars").GetProperty("friends_list");
				// Bob's friend list holds the request from user 1, the player, still unconfirmed;
				// the "0" is a string.
				Assert.Equal("0", friends.GetProperty("list")[0].GetProperty("confirmed").GetString());
				Assert.Equal(1, friends.GetProperty("list")[0].GetProperty("user_id").GetInt32());
			}
		}

		[Fact]
		public void FriendRequestIsConfirmedAndEnded()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				// Bob asks user 1, the player's id on this server, for friendship before the
				// player looks.
				bob.Post("player/send_friendship/", "to", "1");
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/InfoBoard");
				// The board's first event row is Bob's request.
				game.WaitFor("the request on the board", () => Find("bmd/Windows/Events/Scroll/Table/0000000001/Long") != null);
				Assert.StartsWith("[fea388]" + bob.Name + "[-] wants to be your friend", Text("bmd/Windows/Events/Scroll/Table/0000000001/Long"));

				// The request waits in the friends list; the player confirms it.
				game.Run("click bmd/Tabs/TabFriends");
				// f0000000000 is the first friend row. Its message button shows inf_add while the
				// request waits and inf_msg once it is confirmed, as the two waits check.
				game.WaitFor("the request among the friends", () => Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnMessage") != null
					&& Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnMessage").GetComponent<UISprite>().spriteName == "inf_add");
				Assert.Equal(bob.Name, Text("bmd/Windows/Friends/List/Scroll/Table/f0000000000/Name"));
				game.Run("click bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnMessage");
				game.WaitFor("the friendship", () => Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnMessage") != null
					&& Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnMessage").GetComponent<UISprite>().spriteName == "inf_msg");

				// A friend's events: Bob's board tells of the friendship.
				game.Run("click bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnEvents");
				// Waits for at least one row in Bob's events before show writes them to Output.
				game.WaitFor("Bob's events", () => Find("bmd/Windows/Friends/Events/Scroll/Table") != null
					&& Find("bmd/Windows/Friends/Events/Scroll/Table").transform.childCount > 0);
				game.Run("show bmd/Windows/Friends/Events");
				Assert.Contains("is now your friend", game.Output.ToString());

				// Ended: gone from the list, and Bob is told.
				game.Run("click bmd/Windows/Friends/Tabs/TabList");
				game.WaitFor("the list", () => Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnDelete") != null);
				game.Run("click bmd/Windows/Friends/List/Scroll/Table/f0000000000/BtnDelete");
				game.WaitFor("the question", () => Find("dlg_50004/Buttons/Button0") != null);
				game.Run("click dlg_50004/Buttons/Button0");
				// Both the delete post and the row's disappearance are required.
				game.WaitFor("no friend", () => game.ServerLog().Contains("POST player/delete_friendship/") && Find("bmd/Windows/Friends/List/Scroll/Table/f0000000000") == null);
				Assert.Contains("\"kind\":27", bob.Post("info_board/user_events/").GetRawText());
			}
		}

		[Fact]
		public void InfoBoardShowsEventsNewsRatingsAndStatistics()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("GAMESERVER_START_EXPERIENCE", "5"))
			{
				OtherPlayer winner = new OtherPlayer("Archer");
				// The winner shoots first, then eight more, so the player's entry makes ten.
				JoinAndShoot(winner, "1");
				for (int i = 0; i < 8; i++)
				{
					JoinAndShoot(new OtherPlayer("Archer"), "3");
				}

				// The player is the tenth, and leaves the bow game at once: his empty score ends the tournament.
				CloseWheelOffer(game);
				OpenArchery(game);
				game.Run("click bon/Windows/Play/BtnPlay");
				game.WaitFor("the bow", () => Find("GetGameBow/Arrows") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the question", () => Find("dlg_2111/Buttons/Button0") != null);
				// Button0 confirms leaving; the empty score then goes to the server and ends the
				// tournament.
				game.Run("click dlg_2111/Buttons/Button0");
				game.WaitFor("the archery again", () => Find("bon") != null);
				// The server log gives the path, a space, then the hs query.
				Assert.Contains("POST v1/tournament/submit_score/ ?hs=", game.ServerLog());

				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the fair", () => Find("blr") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => Find("VillagePanorama/Panel/InfoBoard") != null);
				CloseWheelOffer(game);
				game.Run("click VillagePanorama/Panel/InfoBoard");

				// Events: the end of the tournament, whose results open from it.
				string row = null;
				// Row gives null until the event appears; the assignment inside the lambda keeps
				// the row's name for the click.
				game.WaitFor("the tournament's end", () => (row = Row("bmd/Windows/Events/Scroll/Table", "Short", "An archery tournament you played in is over.")) != null);
				game.Run("click bmd/Windows/Events/Scroll/Table/" + row + "/Button");
				game.WaitFor("the results", () => Find("TournamentResult/Scroll/Table/001/Name") != null);
				Assert.Equal(winner.Name, Text("TournamentResult/Scroll/Table/001/Name"));
				game.Run("click TournamentResult/BtnBack");

				// News: the same end, for everyone.
				game.Run("click bmd/Tabs/TabNews");
				game.WaitFor("the news", () => Find("bmd/Windows/News/Scroll/Table/n0000000001/Button") != null);
				// News rows start with n, and n0000000001 is the first, here the tournament's end.
				Assert.Equal("Archery tournament #1 is over: " + winner.Name + " won with 1600 points.", Text("bmd/Windows/News/Scroll/Table/n0000000001/Short"));
				game.Run("click bmd/Windows/News/Scroll/Table/n0000000001/Button");
				game.WaitFor("the news item", () => Find("dlg_147/Description") != null && Text("dlg_147/Caption/Label") == "News");
				Assert.Contains(winner.Name + " won with 1600 points.", Text("dlg_147/Description"));
				game.Run("click dlg_147/Buttons/Button0");

				// Ratings: all ten heroes are of level 1, the player ahead by his experience; his own line is marked.
				game.Run("click bmd/Tabs/TabRating");
				// Waiting for r0000000010 makes sure all ten heroes are listed; row r0000000001,
				// the player's, has the c_gre background.
				game.WaitFor("the rating", () => Find("bmd/Windows/Rating/Scroll/Table/r0000000010") != null);
				Assert.Equal("c_gre", Find("bmd/Windows/Rating/Scroll/Table/r0000000001/Background").GetComponent<UISprite>().spriteName);
				Assert.Equal("Page 1/1", Text("bmd/Windows/Rating/PageInfo"));

				// Statistics: the bet he lost.
				game.Run("click bmd/Tabs/TabStatistics");
				// The value must match exactly, trailing space included: the 10 gold lost on the
				// bet.
				game.WaitFor("the statistics", () => Text("bmd/Windows/Statistics/Values/Stat07/2LabelValue") == "10 [i:i_gold] ");
				Assert.Equal("Gold lost", Text("bmd/Windows/Statistics/Values/Stat07/1LabelName"));
			}
		}

		[Fact]
		public void GiftsAreSentFromTheChatAndShownOnTheHero()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage())
			{
				OtherPlayer bob = new OtherPlayer("Bob");
				// Bob's line comes first and his cake gift second, so the gift is chat row
				// 1_0000000002.
				bob.Post("chat/post_message/", "message", "Hi", "id_to", "0", "name_to", "", "page", "1");
				// to_id 1 sends the cake to the player.
				bob.Post("shop/send_gift/", "to_id", "1", "key", "g_cake", "message", "For you", "private", "False");
				CloseWheelOffer(game);
				OpenChat(game);
				game.WaitFor("Bob's gift in the chat", () => Find("blp/Windows/Chat/Scroll/Table/1_0000000002/Text") != null);
				Assert.Contains("sent [ffa9a9]Cake[-] to", Text("blp/Windows/Chat/Scroll/Table/1_0000000002/Text"));

				// A rose for Bob, from the answer to his line.
				game.Run("click blp/Windows/Chat/Scroll/Table/1_0000000001");
				game.WaitFor("the message", () => Find("GetChatMessagePanel/Buttons/BtnGift") != null);
				game.Run("click GetChatMessagePanel/Buttons/BtnGift");
				game.WaitFor("the gifts to buy", () => Find("bni/Scroll/Table/003Item") != null);
				// 003Item is the rose, as the name check below confirms.
				game.Run("click bni/Scroll/Table/003Item");
				game.WaitFor("the rose", () => Find("bkl/Buttons/BtnSend") != null);
				Assert.Equal("[feb7b5]Rose[-]", Text("bkl/Name"));
				game.Run("type bkl/Input A rose for you");
				game.Run("click bkl/Buttons/BtnSend");
				// Waits for the HUD to show 9 shrooms, the purse left after paying for the rose.
				game.WaitFor("the shroom paid", () => Text("HudObjectName/Hud/Shrooms/Label") == "9");
				// Bob's gifts, fetched with his own id, must hold the rose and the message typed
				// for it.
				string gifts = bob.Post("player/gifts/", "id", bob.Id.ToString()).GetRawText();
				Assert.Contains("\"key\":\"g_rose\"", gifts);
				Assert.Contains("\"message\":\"A rose for you\"", gifts);

				// Bob's cake among the hero's gifts.
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => Find("VillagePanorama") != null);
				game.Run("click HudObjectName/Avatar");
				game.WaitFor("the hero", () => Find("Panels/Gifts/GiftBox") != null);
				game.Run("click Panels/Gifts/GiftBox");
				game.WaitFor("the hero's gifts", () => Find("GiftsPanel/Scroll/Table/003Item/LabelDesc") != null);
				// The exact text has two spaces before gave.
				Assert.Equal("[feb7b5]" + bob.Name + "[-]  gave you [feb7b5]Cake[-]", Text("GiftsPanel/Scroll/Table/003Item/LabelDesc"));
			}
		}

		/// <summary>
		/// The thimbles from the fair's games (a hero of level 6, the game's rule), ready for a bet.
		/// </summary>
		private static GameSession EnterThimbles()
		{
			// The returned session is the caller's to dispose, as with EnterVillage.
			GameSession game = EnterVillage("GAMESERVER_START_LEVEL", "6");
			CloseWheelOffer(game);
			game.Run("click VillagePanorama/Panel/Fair");
			game.WaitFor("the fair", () => Find("blr/BtnGames") != null);
			game.Run("click blr/BtnGames");
			game.WaitFor("the fair's games", () => Find("bls/Games/Grid/Shell") != null);
			game.Run("click bls/Games/Grid/Shell");
			// Ready once Go exists and its collider is not a trigger.
			game.WaitFor("the thimbles", () => Find("GetShell/Buttons/BtnGo") != null && !Find("GetShell/Buttons/BtnGo").GetComponent<BoxCollider>().isTrigger);
			return game;
		}

		/// <summary>
		/// Go, the shuffle, and the pick: the shell the ball lies under when the shells stop (as the game shows it),
		/// or one it does not.
		/// </summary>
		private static void PlayRound(GameSession game, bool underBall)
		{
			game.Run("click GetShell/Buttons/BtnGo");
			// The ball's position is read once Shell1's collider stops being a trigger, after the
			// shuffle.
			game.WaitFor("the pick", () => Find("GetShell/Shells/Ball") != null && !Find("GetShell/Shells/Shell1").GetComponent<BoxCollider>().isTrigger);
			float ball = Find("GetShell/Shells/Ball").transform.localPosition.x;
			for (int i = 1; i <= 4; i++)
			{
				// Picks the first of Shell1 to Shell4 whose x equals the ball's exactly when
				// underBall is true, or differs from it when underBall is false.
				if ((Find("GetShell/Shells/Shell" + i).transform.localPosition.x == ball) == underBall)
				{
					game.Run("click GetShell/Shells/Shell" + i);
					break;
				}
			}
			// The result label starts with You won: on a loss too, and then shows 0.
			game.WaitFor("the result", () => Text("GetShell/Info/Win").StartsWith("You won:"));
		}

		[Fact]
		public void ThimblesRoundWinsTwiceTheBet()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterThimbles())
			{
				Assert.Equal("100", Text("HudObjectName/Hud/Gold/Label"));
				// Dragging the bet control 120 to the right sets the bet to 50 of the 100 gold.
				game.Run("drag GetShell/Buttons/Bet 120 0");
				Assert.Equal("Bet: [ebb31b]50[-] [i:i_gold]", Text("GetShell/Info/Bet"));
				PlayRound(game, true);
				// The bet goes to the server as money1=50.
				Assert.Contains("money1=50", game.ServerLog());
				Assert.Contains("\"result\":true", game.ServerLog());
				Assert.Equal("You won: [ebb31b]100[-][i:i_gold]", Text("GetShell/Info/Win"));
				// 100 gold, less the bet of 50, plus the win of 100, gives 150.
				game.WaitFor("the gold won", () => Text("HudObjectName/Hud/Gold/Label") == "150");
				Assert.Equal("[ebb31b]29[-] [i:i_token]", Text("GetShell/Info/Tokens"));
			}
		}

		[Fact]
		public void ThimblesNeedGoldToBet()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterThimbles())
			{
				// All the gold on a wrong shell.
				Assert.Equal("Bet: [ebb31b]100[-] [i:i_gold]", Text("GetShell/Info/Bet"));
				// With no drag the bet is all 100 gold, and underBall false picks a shell without
				// the ball.
				PlayRound(game, false);
				Assert.Equal("You won: [ebb31b]0[-][i:i_gold]", Text("GetShell/Info/Win"));
				game.WaitFor("the gold lost", () => Text("HudObjectName/Hud/Gold/Label") == "0");
				// Waits until Go is no longer a trigger, ready for the next round.
				game.WaitFor("the next round", () => !Find("GetShell/Buttons/BtnGo").GetComponent<BoxCollider>().isTrigger);
				game.Run("click GetShell/Buttons/BtnGo");
				game.WaitFor("the notice", () => Find("dlg_233") != null);
				Assert.Equal("You have no gold to bet.", Text("dlg_233/Description"));
				// Exactly one start_thimbles post: the second Go stopped in the game at the
				// notice.
				Assert.Single(Regex.Matches(game.ServerLog(), "POST fair/start_thimbles"));
			}
		}
	}
}
