// The fighting and tavern jobs, driven through the Player's own scene and commands against the server stand-in: the
// arena fight with its debriefing, the oracle, guard duty, the dragon raid, the tavern with the bartender, the quests
// and their mini-games, and the slot machine.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every test first calls GameSession.InFreshGame(this) and returns at once when it is true.
	/// Otherwise it opens its own GameSession in a using block, so the session is disposed however
	/// the test ends. Gold and shrooms are always read from the HUD labels before the action and
	/// compared after it, so each test checks a difference and not an absolute amount.
	/// </summary>
	public class FightTavernTests
	{
		/// <summary>
		/// Prefix of the village's buildings; a building's name ("Arena", "Guard", "Tavern") is
		/// appended to form the path that is clicked.
		/// </summary>
		private const string Village = "GetHomeSceneName/VillagePanorama/Panel/";

		/// <summary>
		/// Returns null when nothing is found at the path, so wait conditions can test the label
		/// with string.IsNullOrEmpty or compare it before the object exists.
		/// </summary>
		private static string Text(string path)
		{
			GameObject go = PlayerScene.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// From the village to the tavern, past the wheel of fortune's offer (its dialog holds the tavern's people
		/// still while it is open).
		/// </summary>
		private static void EnterTavern(GameSession game)
		{
			// The village shows the offer's dialog some time after the hero arrives, so the test
			// waits for its button before clicking it, and clicks the tavern only after that.
			game.WaitFor("the wheel's offer", () => PlayerScene.Find("dlg_147/Buttons/Button1") != null);
			game.Run("click dlg_147/Buttons/Button1");
			game.Run("click " + Village + "Tavern");
			// The wait is on the stranger's animation clip rather than on the tavern panel, so the
			// tavern's people are in place before any helper clicks them.
			game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_s_stranger_clip") != null);
		}

		/// <summary>
		/// Takes the stranger's first quest and comes to the mini-game the selector picks for it (the swap puzzle).
		/// </summary>
		private static void StartQuest(GameSession game)
		{
			game.Run("click blv/Stranger");
			game.WaitFor("the stranger's quest", () => !string.IsNullOrEmpty(Text("bly/Info/Name")));
			game.Run("click bly/BtnStart");
			// The selector's Tutor object is clicked twice, each time after waiting for it to be
			// present; the second wait sees the object that stands after the game is picked.
			game.WaitFor("the mini-game selector", () => PlayerScene.Find("GetPopUpHolder/Tutor") != null);
			game.Run("click GetPopUpHolder/Tutor");
			game.WaitFor("the game picked", () => PlayerScene.Find("GetPopUpHolder/Tutor") != null);
			game.Run("click GetPopUpHolder/Tutor");
			// The swap puzzle is recognised by its skip button; both callers rely on being in that
			// game when this returns.
			game.WaitFor("the mini-game", () => PlayerScene.Find("GetPuzzle/BtnSkip") != null);
		}

		/// <summary>
		/// Takes the stranger's first quest and leaves its mini-game: the quest screen.
		/// </summary>
		private static void TakeQuest(GameSession game)
		{
			StartQuest(game);
			// Leaving the puzzle asks first; Button0 of the leave dialog confirms it, and the
			// quest stays taken, as the quest screen and its timer show.
			game.Run("click GetPuzzle/BtnSkip");
			game.WaitFor("the leave dialog", () => PlayerScene.Find("dlg_2023/Buttons/Button0") != null);
			game.Run("click dlg_2023/Buttons/Button0");
			game.WaitFor("the quest screen", () => PlayerScene.Find("quest/Window/BtnSkip") != null);
		}

		/// <summary>
		/// The place (counted along the rows) where the view shows each of the swap puzzle's 5 x 4 pieces.
		/// </summary>
		private static int[] PuzzlePlaces()
		{
			// Slot i holds the position of sprite spr(i+1), so piece i is the sprite numbered i+1.
			Vector3[] at = new Vector3[20];
			for (int i = 0; i < at.Length; i++)
			{
				at[i] = PlayerScene.Find("GetPuzzle/spr" + (i + 1).ToString("000")).transform.localPosition;
			}
			float left = at.Min(p => p.x);
			float top = at.Max(p => p.y);
			// Five columns have four gaps and four rows have three, so the spans are divided by 4
			// and 3. Twenty pieces fill all twenty cells, so both spans are never zero.
			float width = (at.Max(p => p.x) - left) / 4;
			float height = (top - at.Min(p => p.y)) / 3;
			// Row is the rounded distance down from the top, and column the rounded distance right
			// from the left; place = row * 5 + column. Example: a piece one row down and two
			// columns right gives 1 * 5 + 2 = 7. Rounding absorbs small offsets in the positions.
			return Array.ConvertAll(at, p => (int)Math.Round((top - p.y) / height) * 5 + (int)Math.Round((p.x - left) / width));
		}

		[Fact]
		public void SwapPuzzleIsWonOnlyWhenSolved()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				StartQuest(game);
				// This click passes the tutor's overlay before any piece is dragged.
				game.Run("click GetPuzzle/Tutor");
				// The tap that passes the tutor's overlay does not leave the game.
				Assert.Null(PlayerScene.Find("dlg_2023"));
				// A move list that leaves the layout unsolved wins nothing.
				string hs = Regex.Match(game.LastRequest("tavern/list/"), "hs=(\\w+)").Groups[1].Value;
				// The move list is posted straight to the server, past the view. It must be judged
				// as not solved, so the win depends on the final layout and not merely on a move
				// list being sent.
				Assert.False(GameSession.Post("tavern/play_mini_game/", hs, "moves", "0,0:1,0").GetProperty("minigame_result").GetBoolean());

				// Each piece in turn is dragged onto the one that stands in its place.
				for (int drags = 0; ; drags++)
				{
					int[] places = PuzzlePlaces();
					int piece = 0;
					// Finds the first piece that is not at its own place; when every piece
					// matches, piece reaches 20 and the loop ends.
					while (piece < places.Length && places[piece] == piece)
					{
						piece++;
					}
					if (piece == places.Length)
					{
						break;
					}
					Assert.True(drags < places.Length, "not solved in " + drags + " drags");
					// Array.IndexOf finds the sprite now standing at the missing piece's home, and
					// the missing piece is dragged onto it. Example: if places[0] == 7 and
					// places[4] == 0, spr001 is dragged onto spr005.
					game.Run("drag GetPuzzle/spr" + (piece + 1).ToString("000") + " GetPuzzle/spr" + (Array.IndexOf(places, piece) + 1).ToString("000"));
					// Lets the pieces settle before PuzzlePlaces reads their positions again.
					game.Run("wait 0.3");
				}
				game.WaitFor("the win", () => PlayerScene.Find("dlg_2039/Buttons/Button0") != null);
				Assert.Equal("You won +50% gold for the quest!", Text("dlg_2039/Description"));
				// Both the win dialog and the server's answer must agree that the solved layout
				// won.
				Assert.Contains("\"minigame_result\":true", game.LastAnswer("tavern/play_mini_game/"));
			}
		}

		[Fact]
		public void ArenaFightEndsInADebriefingAndPaysTheGold()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				// The gold before the fight; the debriefing's result is applied to it below.
				int gold = int.Parse(Text("HudObjectName/Hud/Gold/Label"));
				game.Run("click " + Village + "Arena");
				game.WaitFor("an opponent", () => !string.IsNullOrEmpty(Text("GetArena/Opponent/NameBg/Name")));
				string opponent = Text("GetArena/Opponent/NameBg/Name");
				game.Run("click GetArena/Opponent/BtnAttack");
				game.WaitFor("the battle", () => PlayerScene.Find("bnp/BtnSkip") != null);
				// The hero's bar starts from his life before the fight: a new hero's full life.
				Assert.Equal(1f, PlayerScene.Find("bnp/LifeChar").GetComponent<UIProgressBarColored>().sliderValue);
				game.WaitFor("the debriefing", () => !string.IsNullOrEmpty(Text("GetDebriefingPanel/Header")));
				Assert.Equal(opponent, Text("GetDebriefingPanel/Opp/Name"));
				string header = Text("GetDebriefingPanel/Header");
				// Contains(item, collection): the header must be one of the three outcomes.
				Assert.Contains(header, new[] { "You won!", "You lost", "A draw" });
				// The value label shows only the size of the change, and the header gives its
				// sign; a draw has no number to parse. Trim drops the spacing around the label.
				int change = header == "A draw" ? 0 : int.Parse(Text("GetDebriefingPanel/ResultGroup/Value").Trim());

				game.Run("click GetDebriefingPanel/Buttons/BtnArena");
				// Example: 100 gold before the fight, "You lost" and a value of 7 give 93; "You
				// won!" would give 107.
				int expected = header == "You won!" ? gold + change : header == "You lost" ? gold - change : gold;
				// The gold is paid only after the debriefing is left, so the wait follows the
				// BtnArena click.
				game.WaitFor("the gold paid", () => Text("HudObjectName/Hud/Gold/Label") == expected.ToString());
				Assert.Contains("POST v1/fight/attack/", game.ServerLog());

				// A search by a name nobody has costs its gold piece too.
				game.WaitFor("the arena", () => PlayerScene.Find("GetDebriefingPanel") == null && !string.IsNullOrEmpty(Text("GetArena/Opponent/NameBg/Name")));
				game.Run("click GetArena/Tabs/TabName");
				game.Run("type GetArena/Windows/WinName/InputName Nobody");
				game.Run("click GetArena/Windows/WinName/BtnFind");
				// The failed search costs exactly one gold, taken from the amount after the fight.
				game.WaitFor("the search paid", () => Text("HudObjectName/Hud/Gold/Label") == (expected - 1).ToString());

				// The zombies' tab with an empty bag warns first; Ok then searches for a zombie.
				game.Run("click GetArena/Tabs/TabZombie");
				// A new hero's bag is empty, so the zombies' tab shows the warning dialog before
				// any search.
				game.WaitFor("the warning", () => PlayerScene.Find("dlg_50119/Buttons/Button0") != null);
				game.Run("click dlg_50119/Buttons/Button0");
				// The search counts as sent only once the server log holds a request with
				// type=zombie.
				game.WaitFor("the zombie search", () => game.ServerLog().Contains("type=zombie"));
			}
		}
		[Fact]
		public void GuardDutyStartsAndIsCancelled()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				game.Run("click " + Village + "Guard");
				game.WaitFor("the guard screen", () => PlayerScene.Find("bmf/BtnGuard") != null);
				game.Run("click bmf/BtnGuard");
				game.WaitFor("the guarding screen", () => PlayerScene.Find("bmg/Progress/Label") != null);
				// A one-hour shift just begun shows 00:59: on both the guarding screen and the HUD
				// timers button; the request asked for hours=1.
				game.WaitFor("the shift's timer", () => Text("bmg/Progress/Label").StartsWith("00:59:"));
				Assert.StartsWith("00:59:", Text("HudObjectName/Hud/BtnTimers/Label"));
				Assert.Contains("hours=1", game.ServerLog());

				game.Run("click bmg/BtnCancel");
				game.WaitFor("the guard screen again", () => PlayerScene.Find("bmf/BtnGuard") != null);
				// With no timer running, the HUD timers label shows "--:--".
				Assert.Equal("--:--", Text("HudObjectName/Hud/BtnTimers/Label"));
				Assert.Contains("POST guard/cancel/", game.ServerLog());
			}
		}

		[Fact]
		public void GuardBeyondTheDaysHoursIsRenewedForShrooms()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click " + Village + "Guard");
				// Eight one-hour shifts use up the day's eight hours.
				for (int i = 0; i < 8; i++)
				{
					game.WaitFor("the guard screen", () => PlayerScene.Find("bmf/BtnGuard") != null);
					game.Run("click bmf/BtnGuard");
					game.WaitFor("the guarding screen", () => PlayerScene.Find("bmg/BtnCancel") != null);
					game.Run("click bmg/BtnCancel");
				}
				game.WaitFor("the guard screen", () => PlayerScene.Find("bmf/BtnGuard") != null);
				// This ninth start is past the day's hours, so it opens the renew dialog instead
				// of the guarding screen.
				game.Run("click bmf/BtnGuard");
				game.WaitFor("the renew dialog", () => PlayerScene.Find("dlg_80/Buttons/Button0") != null);
				Assert.Equal("Renew", Text("dlg_80/Buttons/Button0/Label"));
				game.Run("click dlg_80/Buttons/Button0");
				game.WaitFor("the guarding screen", () => PlayerScene.Find("bmg/BtnCancel") != null);
				// Renewing costs two shrooms, and the guarding screen opens only after Renew is
				// clicked.
				game.WaitFor("the shrooms paid", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms - 2).ToString());
				Assert.Contains("POST guard/resume_guarding/", game.ServerLog());
			}
		}
		[Fact]
		public void BartenderSellsEnergyOnlyToATiredHero()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));

				// Full of energy: the bartender refuses.
				game.Run("click blv/Bartender");
				// The first drink showing "25%" marks the bartender's screen as loaded.
				game.WaitFor("the bartender's drinks", () => Text("blx/RoundBox/Drink0/Value") == "25%");
				game.Run("click blx/BtnDrink");
				// A hero with full energy gets the refusal dialog and nothing is bought.
				game.WaitFor("the refusal", () => PlayerScene.Find("dlg_162") != null);
				game.Run("click dlg_162/Buttons/Button0");
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/Stranger") != null);

				// A quest given up has taken its energy.
				TakeQuest(game);
				game.Run("click quest/Window/BtnCancel");
				game.WaitFor("the confirmation", () => PlayerScene.Find("dlg_152/Buttons/Button0") != null);
				game.Run("click dlg_152/Buttons/Button0");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_s_bartender_clip") != null);
				// After giving up the quest, the energy bar must stay below full: the energy taken
				// is not refunded.
				Assert.True(PlayerScene.Find("HudObjectName/Hud/Energy").GetComponent<UIProgressBarColored>().sliderValue < 1f);

				// The wheel turned by a third: the 100% drink, for 3 shrooms.
				game.Run("click blv/Bartender");
				game.WaitFor("the bartender's drinks", () => Text("blx/RoundBox/Drink0/Value") == "25%");
				// The wheel is dragged 120 units to the left, a third of a turn, to select the
				// drink whose cost is 3.
				game.Run("drag blx/RoundBox -120 0");
				// The cost label wraps the amount in colour markup, so "]3[-]" matches the number
				// 3 alone.
				game.WaitFor("the drink chosen", () => Text("blx/Cost").Contains("]3[-]"));
				game.Run("click blx/BtnDrink");
				game.WaitFor("the drink paid", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms - 3).ToString());
				Assert.Equal(1f, PlayerScene.Find("HudObjectName/Hud/Energy").GetComponent<UIProgressBarColored>().sliderValue);
				// The buy request must name the drink chosen by the wheel, not the first one
				// shown.
				Assert.Contains(" id=2 ", game.LastRequest("tavern/buy/"));
			}
		}

		[Fact]
		public void QuestTakesTheEnergyOfItsCard()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				// The first quest's 30 of the 120.
				TakeQuest(game);
				// 120 - 30 = 90. The trailing comma in the pattern keeps a value such as 900 from
				// matching.
				Assert.Contains("\"energy\":90,", game.LastAnswer("tavern/start_quest/"));
				game.Run("click quest/Window/BtnCancel");
				game.WaitFor("the confirmation", () => PlayerScene.Find("dlg_152/Buttons/Button0") != null);
				game.Run("click dlg_152/Buttons/Button0");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_s_bartender_clip") != null);

				// The third needs 120, more than is left.
				game.Run("click blv/Stranger");
				game.WaitFor("the stranger's quest", () => !string.IsNullOrEmpty(Text("bly/Info/Name")));
				game.Run("click bly/BtnNext");
				// Two Next clicks move from the first quest to the third.
				game.Run("click bly/BtnNext");
				Assert.Contains("[i:energy] 120(", Text("bly/Info/Reward"));
				game.Run("click bly/BtnStart");
				game.WaitFor("the energy dialog", () => PlayerScene.Find("dlg_35/Buttons/Button0") != null);
				// The energy dialog opens without a second start request being sent, so the count
				// of start requests stays at one.
				Assert.Equal(1, game.CountOf("POST tavern/start_quest/"));
			}
		}

		[Fact]
		public void SkippedQuestEndsInTheBossFightAndPaysItsAward()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				int gold = int.Parse(Text("HudObjectName/Hud/Gold/Label"));
				TakeQuest(game);
				Assert.Equal("Rats in the cellar", Text("quest/Window/Name"));
				// A quest that is under way shows its timer in the HUD instead of "--:--".
				game.WaitFor("the quest's timer", () => Text("HudObjectName/Hud/BtnTimers/Label") != "--:--");

				game.Run("click quest/Window/BtnSkip");
				// Skipping goes straight to the quest's boss fight, recognised by the opponent's
				// name.
				game.WaitFor("the boss fight", () => Text("bmc/NameOpponent") == "Rat King");
				game.WaitFor("the debriefing", () => !string.IsNullOrEmpty(Text("GetTimer150/Header")));
				string header = Text("GetTimer150/Header");
				Assert.Contains(header, new[] { "Victory!", "Defeat" });
				game.Run("click GetTimer150/BtnOk");
				// A victory pays 20 gold and a defeat nothing. Example: 100 gold before gives 120
				// or 100.
				int expected = header == "Victory!" ? gold + 20 : gold;
				game.WaitFor("the award", () => Text("HudObjectName/Hud/Gold/Label") == expected.ToString());
				// Once the quest is over, the HUD timer goes back to "--:--".
				game.WaitFor("the quest's timer stopped", () => Text("HudObjectName/Hud/BtnTimers/Label") == "--:--");
				Assert.Contains("POST tavern/skip_quest/", game.ServerLog());
			}
		}
		[Fact]
		public void TavernPeopleLeadToTheirScreens()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				game.Run("click blv/Bartender");
				game.WaitFor("the bartender", () => PlayerScene.Find("blx/BtnDrink") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				// Each person's screen is left with the HUD's back button; each return waits on a
				// tavern animation before the next click.
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_s_stranger_clip") != null);
				game.Run("click blv/Stranger");
				game.WaitFor("the stranger", () => PlayerScene.Find("bly/BtnStart") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_slotmachine") != null);

				// The slot machine waits for level 2.
				game.Run("click blv/SlotMachine");
				game.WaitFor("the level notice", () => PlayerScene.Find("dlg_147") != null);
				// The colour markup around the level is stripped before the text is compared.
				Assert.Equal("The slot machine opens at level 2.", Text("dlg_147/Description").Replace("[fea388]", string.Empty).Replace("[-]", string.Empty));
				// The slot machine's screen must never open for a level 1 hero.
				Assert.Null(PlayerScene.Find("bny"));
			}
		}
		[Fact]
		public void SlotMachineWinIsDoubledOrLost()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// The session is started at level 2, where the slot machine opens.
			using (GameSession game = new GameSession("GAMESERVER_START_LEVEL", "2"))
			{
				game.EnterVillageAsNewGuest();
				EnterTavern(game);
				// A quest's mini-game pane ends the tutorial, whose slot machine spins are not the server's.
				TakeQuest(game);
				game.Run("click quest/Window/BtnCancel");
				game.WaitFor("the confirmation", () => PlayerScene.Find("dlg_152/Buttons/Button0") != null);
				game.Run("click dlg_152/Buttons/Button0");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_slotmachine") != null);
				// The gold is read after the quest is given up, so only the spins and the win
				// change it from here on.
				int gold = int.Parse(Text("HudObjectName/Hud/Gold/Label"));

				game.Run("click blv/SlotMachine");
				// The win table showing "100" for its first combination marks the machine as
				// loaded.
				game.WaitFor("the slot machine", () => Text("bny/WinCombinations/comb_01/Sum") == "100");
				int spins = 0;
				// Spins go on until the win label starts with "You won:", and the test fails after
				// 25 spins without a win.
				while (!Text("bny/Win").StartsWith("You won:"))
				{
					Assert.True(spins < 25, "no win in 25 spins");
					game.Run("click bny/BtnSpin");
					spins++;
					// The wait needs exactly this spin's number of start requests in the log and
					// the spin button's collider no longer a trigger. A wait can therefore not
					// pass on an earlier spin, or while the reels still turn.
					int sent = spins;
					game.WaitFor("the reels stopped", () => Regex.Matches(game.ServerLog(), "POST gambling/start_slot_machine/").Count == sent
						&& !PlayerScene.Find("bny/BtnSpin").GetComponent<Collider>().isTrigger);
				}
				// The win is the run of digits between the closing bracket of the colour markup
				// and the next opening bracket.
				int win = int.Parse(Regex.Match(Text("bny/Win"), "\\](\\d+)\\[").Groups[1].Value);

				// Double or nothing: tails.
				game.Run("click bny/Gambling/Tail");
				// The toss has happened once the server log holds the mini-game's result; its
				// "won" value decides what the label must show.
				game.WaitFor("the toss", () => game.ServerLog().Contains("\"slot_machine_mini_game\":{\"won\""));
				bool won = game.ServerLog().Contains("\"won\":true");
				// Example: a win of 100 shows 200 after a won toss and 0 after a lost one.
				game.WaitFor("the win shown", () => Regex.Match(Text("bny/Win"), "\\](\\d+)\\[").Groups[1].Value == (won ? 2 * win : 0).ToString());

				// Leaving takes the win.
				game.Run("click HudObjectName/Back/BtnBack");
				// Each spin costs one gold. Example: 500 gold, 4 spins and a won toss on 100 give
				// 500 - 4 + 200 = 696; a lost toss gives 496.
				int expected = gold - spins + (won ? 2 * win : 0);
				game.WaitFor("the gold settled", () => Text("HudObjectName/Hud/Gold/Label") == expected.ToString());
			}
		}
		[Fact]
		public void OracleForetellsTheChanceToBeatTheArenaOpponent()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				// The oracle is not for a hero in the tutorial.
				game.WaitFor("the tutorial", () => PlayerScene.Find("GetTutorGuiName/BtnClose") != null);
				// The tutorial is closed and its question answered with Button0. The arena is
				// entered only after end_tutorial has been posted.
				game.Run("click GetTutorGuiName/BtnClose");
				game.WaitFor("the tutorial's question", () => PlayerScene.Find("dlg_50401/Buttons/Button0") != null);
				game.Run("click dlg_50401/Buttons/Button0");
				game.WaitFor("the tutorial left", () => game.ServerLog().Contains("POST player/end_tutorial/"));
				int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click " + Village + "Arena");
				game.WaitFor("an opponent", () => !string.IsNullOrEmpty(Text("GetArena/Opponent/NameBg/Name")));
				string opponent = Text("GetArena/Opponent/NameBg/Name");
				game.Run("click GetArena/BtnOracle");
				// The oracle is loaded for the opponent the arena showed.
				game.WaitFor("the oracle", () => Text("blw/Opponent/Name") == opponent);
				game.Run("click blw/Opponent/Predication/BtnPredict");
				game.WaitFor("the forecast", () => PlayerScene.Find("blw/Opponent/Baloon/Text") != null);
				// The forecast must be one whole sentence with a whole-number percent.
				Assert.Matches("^The oracle says: your chance to win is \\d+%\\.$", Text("blw/Opponent/Baloon/Text"));
				// A forecast costs two shrooms.
				game.WaitFor("the shrooms paid", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms - 2).ToString());

				// Back in the arena, the opponent is the same.
				game.Run("click HudObjectName/Back/BtnBack");
				// Leaving the oracle keeps the same opponent, with no new search.
				game.WaitFor("the arena", () => Text("GetArena/Opponent/NameBg/Name") == opponent);
			}
		}
		[Fact]
		public void ArenaCooldownIsEndedWithAShroom()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));
				game.Run("click " + Village + "Arena");
				game.WaitFor("an opponent", () => !string.IsNullOrEmpty(Text("GetArena/Opponent/NameBg/Name")));
				game.Run("click GetArena/Opponent/BtnAttack");
				game.WaitFor("the debriefing", () => !string.IsNullOrEmpty(Text("GetDebriefingPanel/Header")));
				game.Run("click GetDebriefingPanel/Buttons/BtnArena");
				game.WaitFor("the arena", () => PlayerScene.Find("GetDebriefingPanel") == null && !string.IsNullOrEmpty(Text("GetArena/Opponent/NameBg/Name")));
				// The cooldown is running once the fight timer's bar is above zero.
				game.WaitFor("the cooldown", () => PlayerScene.Find("GetArena/FightTimer").GetComponent<UIProgressBarColored>().sliderValue > 0f);

				// A fight during the cooldown is refused; a shroom ends the cooldown and the fight goes on.
				game.Run("click GetArena/Opponent/BtnAttack");
				game.WaitFor("the cooldown dialog", () => PlayerScene.Find("dlg_64/Buttons/Button0") != null);
				Assert.Equal("Eat a shroom", Text("dlg_64/Buttons/Button0/Label"));
				game.Run("click dlg_64/Buttons/Button0");
				// Eating the shroom starts the refused fight at once, with no second click on
				// attack.
				game.WaitFor("the second battle", () => PlayerScene.Find("bnp/BtnSkip") != null);
				game.WaitFor("the second debriefing", () => !string.IsNullOrEmpty(Text("GetDebriefingPanel/Header")));
				game.Run("click GetDebriefingPanel/Buttons/BtnArena");
				// The cooldown costs exactly one shroom, read against the amount before the first
				// fight.
				game.WaitFor("the shroom eaten", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms - 1).ToString());
				Assert.Contains("POST fight/eat_shroom/", game.ServerLog());
			}
		}
		[Fact]
		public void HiddenObjectsFoundWinTheQuestsBonus()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			// The crypt's quest (hidden objects, a shroom for the bonus) opens at level 3.
			using (GameSession game = new GameSession("GAMESERVER_START_LEVEL", "3"))
			{
				int shrooms = StartHiddenObjects(game);
				// All three listed objects are clicked, which must end the game in the win dialog.
				game.Run("click GetHiddenObjects/ho_2100");
				game.Run("click GetHiddenObjects/ho_2101");
				game.Run("click GetHiddenObjects/ho_2102");
				game.WaitFor("the win", () => PlayerScene.Find("dlg_2039/Buttons/Button0") != null);
				Assert.Equal("You won +1 shrooms!", Text("dlg_2039/Description"));
				game.Run("click dlg_2039/Buttons/Button0");
				game.WaitFor("the quest screen", () => PlayerScene.Find("quest/Window/BtnCancel") != null);

				// The shroom was paid at once; the user table of the quest given up shows it.
				game.Run("click quest/Window/BtnCancel");
				game.WaitFor("the confirmation", () => PlayerScene.Find("dlg_152/Buttons/Button0") != null);
				game.Run("click dlg_152/Buttons/Button0");
				// The hero ends one shroom up on the amount read before the quest, after the quest
				// is given up.
				game.WaitFor("the bonus", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms + 1).ToString());
				Assert.Contains("\"minigame_result\":true", game.ServerLog());
			}
		}

		/// <summary>
		/// A new level 3 hero takes the crypt's quest (hidden objects, a shroom for the bonus) and comes to its
		/// mini-game; returns the shrooms the hero had.
		/// </summary>
		private static int StartHiddenObjects(GameSession game)
		{
			game.EnterVillageAsNewGuest();
			EnterTavern(game);
			int shrooms = int.Parse(Text("HudObjectName/Hud/Shrooms/Label"));
			game.Run("click blv/Stranger");
			game.WaitFor("the stranger's quest", () => !string.IsNullOrEmpty(Text("bly/Info/Name")));
			game.Run("click bly/BtnNext");
			game.Run("click bly/BtnNext");
			// At level 3, the third card must be the crypt's quest, or the clicks below would
			// start another game.
			Assert.Equal("Bones in the crypt", Text("bly/Info/Name"));
			game.Run("click bly/BtnStart");
			game.WaitFor("the mini-game selector", () => PlayerScene.Find("GetPopUpHolder/Tutor") != null);
			game.Run("click GetPopUpHolder/Tutor");
			game.WaitFor("the game picked", () => PlayerScene.Find("GetPopUpHolder/Tutor") != null);
			game.Run("click GetPopUpHolder/Tutor");
			game.WaitFor("the hidden objects", () => PlayerScene.Find("GetHiddenObjects/ho_2100") != null);
			// The Words label lists the three objects to find, separated by three spaces.
			Assert.Equal("Skull   Candle   Key", Text("GetHiddenObjects/Words"));
			// The tap that passes the tutor's overlay neither leaves the game nor pays for help.
			game.Run("click GetHiddenObjects/Tutor");
			Assert.Null(PlayerScene.Find("dlg_2023"));
			return shrooms;
		}

		[Fact]
		public void HiddenObjectsNotFoundInTimeWinNoBonus()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession("GAMESERVER_START_LEVEL", "3"))
			{
				int shrooms = StartHiddenObjects(game);
				// The help shows an object for a shroom.
				game.Run("click GetHiddenObjects/BtnHelp");
				game.WaitFor("the help paid", () => Text("HudObjectName/Hud/Shrooms/Label") == (shrooms - 1).ToString());
				Assert.Contains("POST tavern/pay_for_ho_help/", game.ServerLog());
				// After help has been paid, the help button's sprite must be "button".
				Assert.Equal("button", PlayerScene.Find("GetHiddenObjects/BtnHelp/Sprite").GetComponent<UISprite>().spriteName);
				// Its sparkle flies off to one of the objects.
				Assert.NotEqual(Vector3.zero, PlayerScene.Find("GetHiddenObjects/Particle").transform.localPosition);

				// Two of the three found, then the time runs out.
				game.Run("click GetHiddenObjects/ho_2100");
				game.Run("click GetHiddenObjects/ho_2101");
				// The third object is never clicked, and 20 seconds let the game's time run out.
				game.Run("wait 20");
				game.WaitFor("time up", () => PlayerScene.Find("dlg_2039/Buttons/Button0") != null);
				Assert.Equal("You did not find them all in time.", Text("dlg_2039/Description"));
				game.Run("click dlg_2039/Buttons/Button0");
				// The lost game is sent to the server once the time-up dialog is dismissed.
				game.WaitFor("the result sent", () => game.ServerLog().Contains("\"minigame_result\":false"));
				game.WaitFor("the quest screen", () => PlayerScene.Find("quest/Window/BtnCancel") != null);

				game.Run("click quest/Window/BtnCancel");
				game.WaitFor("the confirmation", () => PlayerScene.Find("dlg_152/Buttons/Button0") != null);
				game.Run("click dlg_152/Buttons/Button0");
				game.WaitFor("the tavern", () => PlayerScene.Find("blv/SpriteAnimations2D(Clone)tavern_s_bartender_clip") != null);
				Assert.Contains("POST tavern/cancel_quest/", game.ServerLog());
				// Giving up the quest neither returns the help's shroom nor pays a bonus, so the
				// hero stays one shroom down.
				Assert.Equal((shrooms - 1).ToString(), Text("HudObjectName/Hud/Shrooms/Label"));
			}
		}
	}
}
