// The start path, driven through the Player's own scene and commands against the server stand-in: a new guest
// reaches hero creation, and a created hero reaches the village.
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartPathTests
	{
		[Fact]
		public void NewGuestCreatesAHeroAndReachesTheVillage()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				game.EnterVillageAsNewGuest();
				game.Run("show Anchor");
				Assert.Contains("VillagePanorama", game.Output.ToString());
				Assert.NotEqual(string.Empty, PlayerScene.Find("HudObjectName/Hud/Gold/Label").GetComponent<UILabel>().text);
				// The Player's 800x480 screen is not narrower than the game's 5:3: no shortcut bar.
				Assert.Null(PlayerScene.Find("short_panel"));

				game.Run("quit");
				Assert.True(Host.QuitRequested);

				// What went to the server: the guest's login, the name, the new hero.
				string log = game.ServerLog();
				Assert.Contains("POST init/", log);
				Assert.Contains("type=guest", log);
				Assert.Contains("POST player/generate_name/", log);
				Assert.Contains("POST player/set_skin/", log);
			}
		}

		[Fact]
		public void NewGuestWatchesTheIntroThenCreatesAHero()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				// The Player's 800x480 screen is not the small type nor 960x640: a new hero sees the intro first.
				PlayerScene.Build();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Guest/BtnGuest") != null);
				game.Run("click Login/Guest/BtnGuest");
				game.WaitFor("the intro playing", () => PlayerScene.Find("Anchor/Intro") != null && PlayerScene.Find("Anchor/Intro").GetComponent<Animation>().IsPlaying("test1"));
				Assert.Same(PlayerScene.Find("Anchor/Intro").transform, Camera.main.transform.parent);
				Assert.False(PlayerPrefs.HasKey("PLAYER_SHOWED_INTRO"));

				// It ends by itself and opens hero creation; it is not shown again.
				game.WaitFor("hero creation", () => PlayerScene.Find("craft_hero/InputName") != null);
				Assert.Null(PlayerScene.Find("Anchor/Intro"));
				Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_SHOWED_INTRO"));
			}
		}

		[Fact]
		public void IntroSeenBeforeGoesStraightToHeroCreation()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				// A later start on the same device: the saved data say the intro was shown.
				PlayerPrefs.SetInt("PLAYER_SHOWED_INTRO", 1);
				PlayerPrefs.Save();
				PlayerScene.Build();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Guest/BtnGuest") != null);
				game.Run("click Login/Guest/BtnGuest");
				bool intro = false;
				game.WaitFor("hero creation", () =>
				{
					intro |= PlayerScene.Find("Anchor/Intro") != null;
					return PlayerScene.Find("craft_hero/InputName") != null;
				});
				Assert.False(intro);
			}
		}
	}
}
