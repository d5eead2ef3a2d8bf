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
	}
}
