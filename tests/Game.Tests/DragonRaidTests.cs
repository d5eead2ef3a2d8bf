// The dragon raid, driven through the Player's own scene and commands against the server stand-in: the dragon over
// the village opens the raid screen, the raid's shop sends its buy with the hits, the cannon hits the dragon, and
// leaving sends the exit.
using System;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DragonRaidTests
	{
		private const string Village = "GetHomeSceneName/VillagePanorama/Panel/";
		private const string Raid = "DragonOptPanel/";

		private static string Text(string path)
		{
			GameObject go = PlayerScene.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A session whose server stand-in keeps a dragon over the villages for the seconds given (none: no dragon),
		/// in the village out of the tutorial (the dragon is not shown to a hero in the tutorial) and past the wheel
		/// of fortune's offer.
		/// </summary>
		private static GameSession EnterVillage(string dragonSeconds)
		{
			GameSession game = new GameSession("GAMESERVER_DRAGON_SECONDS", dragonSeconds);
			game.EnterVillageAsNewGuest();
			game.WaitFor("the tutorial", () => PlayerScene.Find("GetTutorGuiName/BtnClose") != null);
			game.Run("click GetTutorGuiName/BtnClose");
			game.WaitFor("the tutorial's question", () => PlayerScene.Find("dlg_50401/Buttons/Button0") != null);
			game.Run("click dlg_50401/Buttons/Button0");
			// The dragon is noted from the first answer after the tutorial's end is applied.
			game.WaitFor("the tutorial left", () =>
			{
				string log = game.ServerLog();
				int end = log.IndexOf("POST player/end_tutorial/", StringComparison.Ordinal);
				return end >= 0 && log.IndexOf("POST v2/shop/items/", end, StringComparison.Ordinal) > 0;
			});
			game.WaitFor("the wheel's offer", () => PlayerScene.Find("dlg_147/Buttons/Button1") != null);
			game.Run("click dlg_147/Buttons/Button1");
			return game;
		}

		[Fact]
		public void RaidOpensFromTheVillageDragonBuysAmmunitionAndExits()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("250"))
			{
				game.Run("click " + Village + "Dragon");
				game.WaitFor("the raid with the dragon", () => Text(Raid + "DragonBar/Name") == "Ignarok");
				Assert.Equal("0", Text(Raid + "LeftGroup/Fire/Count"));
				// The hero comes in with full life: the life bar shows it, not an empty bar.
				Assert.Equal(1f, PlayerScene.Find(Raid + "UserLife").GetComponent<UIProgressBarColored>().sliderValue);

				game.Run("click " + Raid + "RightGroup/Shop");
				game.Run("click " + Raid + "Shop/Buttons/Buy1");
				game.WaitFor("the fireball bought", () => Text(Raid + "LeftGroup/Fire/Count") == "1");
				Assert.Contains("\"buy\":{ \"item\":\"fire\",\"count\":1}", game.ServerLog());

				game.Run("key Escape");
				game.WaitFor("the village again", () => PlayerScene.Find(Village + "Dragon") != null);
				game.WaitFor("the exit told", () => game.ServerLog().Contains("POST dragon/exit/"));
				// 10 shrooms at the start, 2 for the fireball.
				game.WaitFor("the shrooms paid", () => Text("HudObjectName/Hud/Shrooms/Label") == "8");
			}
		}

		[Fact]
		public void CannonHitsTheDragonAndItsEndBringsTheReward()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage("250"))
			{
				game.Run("click " + Village + "Dragon");
				game.WaitFor("the raid with the dragon", () => Text(Raid + "DragonBar/Name") == "Ignarok");
				// Pulled back from the cannon: a stone goes up into the dragon once it is over the cannon.
				Transform dragon = PlayerScene.Find(Raid + "Map/Dragon").transform;
				game.WaitFor("the dragon over the cannon", () => Mathf.Abs(dragon.localPosition.x) < 60f);
				game.Run("drag " + Raid + "Cannon 0 -20");
				game.WaitFor("the hit", () => Text("UI Root/Damage(Clone)") != null);
				string damage = Text("UI Root/Damage(Clone)");
				game.Run("click " + Raid + "Rating/BtnRating");
				game.WaitFor("the hits sent", () => game.LastRequest("dragon/attack").Contains("\"damage\":" + damage + " , \"hit_target\":\"body\""));

				// Another hero kills the dragon: leaving the raid (the rating, then the raid), its end brings the reward.
				string hs = GameSession.Post("init/", null, "type", "guest").GetProperty("init").GetProperty("hs").GetString();
				GameSession.Post("player/set_skin/", hs, "name", "Slayer", "race", "1", "gender", "m");
				GameSession.Post("dragon/attack", hs, "hits", "[{\"hit\":{\"damage\":5000}}]");
				game.Run("key Escape");
				game.Run("wait 1");
				game.Run("key Escape");
				game.WaitFor("the reward", () => !string.IsNullOrEmpty(Text("DragonRewardName/Reward")));
				Assert.StartsWith("[ebb31b]" + damage + "[-] [i:i_gold]", Text("DragonRewardName/Reward"));
			}
		}

		[Fact]
		public void VillageDragonOpensNothingWhileNoDragonIsOver()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = EnterVillage(null))
			{
				game.Run("click " + Village + "Dragon");
				game.Run("wait 2");
				Assert.Null(PlayerScene.Find(Raid + "DragonBar"));
				Assert.NotNull(PlayerScene.Find(Village + "Dragon"));
				Assert.DoesNotContain("POST dragon/index", game.ServerLog());
			}
		}
	}
}
