// The login and account jobs, driven through the Player's own scene and commands against the server stand-in: the
// mail login (a wrong password, the forgotten password), the sign-in services, the web portal's hand-off, linking
// and unlinking logins, the password, the mail confirmation, log out and the session's resync.
using System;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AccountTests
	{
		[Fact]
		public void MailLoginRejectsAWrongPasswordAndLogsInToTheSameHeroWithTheRightOne()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				// The player made a hero with this mail before (on another device).
				CreateMailHero("bob@example.com", "secret1", "Bobhero");
				Start();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Mail/BtnDone") != null);
				game.Run("wait 0.5");

				game.Run("type Login/Mail/InputMail bob@example.com");
				game.Run("type Login/Mail/InputPass wrong1");
				game.Run("click Login/Mail/BtnDone");
				// LoginHandler.OnInitDone: 11014 is shown as a dialog, and the welcome dialog comes back.
				game.WaitFor("the error dialog", () => Text("dlg_1470/Description").Length > 0);
				Assert.Equal("Wrong e-mail or password", Text("dlg_1470/Description"));
				Assert.Contains("\"errorID\":11014", game.ServerLog());
				game.Run("click dlg_1470/Buttons/Button0");
				game.WaitFor("the welcome dialog again", () => PlayerScene.Find("Login/Mail/BtnDone") != null && PlayerScene.Find("dlg_1470") == null);

				game.Run("type Login/Mail/InputMail bob@example.com");
				game.Run("type Login/Mail/InputPass secret1");
				game.Run("click Login/Mail/BtnDone");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Null(PlayerScene.Find("craft_hero"));
				// The login answered the hero made before.
				Assert.Contains("\"name\":\"Bobhero\"", game.LastAnswer("init/"));
			}
		}

		[Fact]
		public void ForgottenPasswordSendsANewOneThatLogsIn()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				CreateMailHero("ann@example.com", "secret2", "Annhero");
				Start();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Mail/BtnForgot") != null);
				game.Run("wait 0.5");
				game.Run("type Login/Mail/InputMail ann@example.com");
				game.Run("click Login/Mail/BtnForgot");
				game.WaitFor("the notice of the sent password", () => Text("dlg_666/Description").Length > 0);
				Assert.Equal("A new password has been sent to your e-mail.", Text("dlg_666/Description"));

				// The stand-in's mail is its log.
				string password = Regex.Match(game.ServerLog(), "mail to ann@example.com: your new password is (\\w+)").Groups[1].Value;
				Assert.NotEqual(string.Empty, password);
				// The mail is still in its field.
				game.Run("type Login/Mail/InputPass " + password);
				game.Run("click Login/Mail/BtnDone");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("\"name\":\"Annhero\"", game.LastAnswer("init/"));
			}
		}

		[Fact]
		public void ForgottenPasswordOfAnUnknownMailIsRefused()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				Start();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Mail/BtnForgot") != null);
				game.Run("wait 0.5");
				PlayerPrefs.SetString("AUTH_DATA", "kept");
				game.Run("type Login/Mail/InputMail nobody@example.com");
				game.Run("click Login/Mail/BtnForgot");
				game.WaitFor("the mail refused", () => Text("Login/Mail/LabelMail") == "This e-mail is not valid");
				game.WaitFor("the refusal", () => Text("dlg_136/Description") == "No such player");
				game.Run("wait 1");
				Assert.Null(PlayerScene.Find("dlg_666"));
				Assert.Equal("kept", PlayerPrefs.GetString("AUTH_DATA", string.Empty));
			}
		}

		[Fact]
		public void FacebookLoginMakesAHeroAndLogsInAgainAtTheNextStart()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				Start();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Social/Facebook") != null);
				game.Run("click Login/Social/Facebook");
				// The stand-in signs in only on this click; the token it gave goes to init/.
				game.WaitFor("hero creation", () => PlayerScene.Find("craft_hero/InputName") != null);
				string token = Regex.Match(game.ServerLog(), "POST init/ .*type=fb access_token=(\\S+)").Groups[1].Value;
				Assert.NotEqual(string.Empty, token);
				game.Run("click craft_hero/BTN_Random");
				game.WaitFor("a generated name", () => PlayerScene.Find("craft_hero/InputName").GetComponent<UIInput>().text.Length > 0);
				string name = PlayerScene.Find("craft_hero/InputName").GetComponent<UIInput>().text;
				game.Run("click craft_hero/Buttons/BtnDone");
				game.WaitFor("the name check", () => PlayerScene.Find("GUIDlgNameConfirm/Buttons/BtnOk") != null);
				game.Run("click GUIDlgNameConfirm/Buttons/BtnOk");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);

				// The next start logs in with the kept Facebook login, to the same hero, without the welcome dialog.
				Restart(game);
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Null(PlayerScene.Find("Login"));
				Assert.Contains("type=fb access_token=" + token, game.LastRequest("init/"));
				Assert.Contains("\"name\":\"" + name + "\"", game.LastAnswer("init/"));
			}
		}

		[Fact]
		public void TangoLoginSignsInWhenThePlayerAgreesAndLogsInWithTheTangoToken()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				Start();
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Social/Tango") != null);
				game.Run("click Login/Social/Tango");
				game.WaitFor("Tango's question", () => Text("dlg_2201/Buttons/Button0/Label") == "With Tango");
				Assert.DoesNotContain("set_tango_id", game.ServerLog());
				game.Run("click dlg_2201/Buttons/Button0");
				// The stand-in signs in now; its token is checked, then logs in (a new player, to hero creation).
				game.WaitFor("the login", () => game.LastAnswer("init/").Contains("\"hs\":") && PlayerScene.Find("Login") == null);
				string token = Regex.Match(game.ServerLog(), "POST player/set_tango_id/ .*?tango_access_token=(\\w+)").Groups[1].Value;
				Assert.NotEqual(string.Empty, token);
				Assert.Contains("\"tango_success\":true", game.LastAnswer("player/set_tango_id/"));
				Assert.Contains("type=tango tango=" + token, game.LastRequest("init/"));

				// With a hero, Tango's login on a new device opens its friends board over the village, Back leading there.
				GameSession.Post("player/set_skin/", Regex.Match(game.LastAnswer("init/"), "\"hs\":\"(\\w+)\"").Groups[1].Value, "name", "Tangohero", "race", "1", "gender", "m");
				PlayerPrefs.DeleteAll();
				Restart(game);
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Social/Tango") != null);
				game.Run("click Login/Social/Tango");
				game.WaitFor("the friends board", () => PlayerScene.Find("bmd/Windows/Friends") != null && PlayerScene.Find("HudObjectName/Back/BtnBack") != null);
				game.Run("click HudObjectName/Back/BtnBack");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null && PlayerScene.Find("bmd") == null);
			}
		}

		[Fact]
		public void LinkingAMailAndFacebookToAGuestAndUnlinkingTheMail()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				ClearScreen();
				game.EnterVillageAsNewGuest();
				OpenLogins(game);
				// The only login can't be unlinked: with none, there is nothing to unlink.
				game.Run("type Login/Scroll/Table/Mail/InputMail carl@example.com");
				game.Run("type Login/Scroll/Table/Mail/InputPass secret3");
				game.Run("click Login/Scroll/Table/Mail/BtnAttach");
				game.WaitFor("the notice", () => Text("dlg_666/Description") == "Your e-mail is now linked to your hero.");
				// The guest is a mail player now: the game logs in again with the mail.
				game.WaitFor("the mail login", () => game.LastRequest("init/").Contains("type=mail mail=carl@example.com"));
				game.Run("click dlg_666/Buttons/Button0");
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null && PlayerScene.Find("Login") == null);

				OpenLogins(game);
				Assert.Equal("Unlink", Text("Login/Scroll/Table/Mail/BtnAttach/Label"));
				Assert.Contains("takes no touch", RunAndSay(game, "click Login/Scroll/Table/Mail/BtnAttach"));
				game.Run("click Login/Scroll/Table/Facebook/BtnAttach");
				game.WaitFor("Facebook linked", () => Text("Login/Scroll/Table/Facebook/BtnAttach/Label") == "Unlink");
				Assert.Contains("POST player/set_facebook/", game.ServerLog());

				// With two logins the mail can go.
				game.WaitFor("the mail's unlink button", () => !PlayerScene.Find("Login/Scroll/Table/Mail/BtnAttach").GetComponent<BoxCollider>().isTrigger);
				game.Run("click Login/Scroll/Table/Mail/BtnAttach");
				game.WaitFor("the unlink notice", () => Text("dlg_269/Description") == "The login has been unlinked from your hero.");
				Assert.Equal("Link", Text("Login/Scroll/Table/Mail/BtnAttach/Label"));
				Assert.DoesNotContain("\"mail\":", game.LastAnswer("player/delete_mail/"));
				Assert.Contains("\"facebook_token\":", game.LastAnswer("player/delete_mail/"));
			}
		}

		[Fact]
		public void ChangedPasswordIsTheOneTheNextStartLogsInWith()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				CreateMailHero("dora@example.com", "secret4", "Dorahero");
				LogInWithMail(game, "dora@example.com", "secret4");
				OpenLogins(game);
				Assert.Equal("dora@example.com", PlayerScene.Find("Login/Scroll/Table/Mail/InputMail").GetComponent<UIInput>().text);
				game.Run("type Login/Scroll/Table/Mail/InputPass newpass4");
				game.Run("click Login/Scroll/Table/Mail/BtnSetPass");
				game.WaitFor("the notice", () => Text("dlg_188/Description") == "Your password has been changed.");
				string hash = Md5("newpass4");
				Assert.Contains("password=" + hash, game.LastRequest("player/login_or_register_mail/"));

				Restart(game);
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("type=mail mail=dora@example.com password=" + hash, game.LastRequest("init/"));
				Assert.Contains("\"name\":\"Dorahero\"", game.LastAnswer("init/"));
			}
		}

		[Fact]
		public void UnconfirmedMailIsRemindedUntilTheMailsLinkIsOpened()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				string hs = CreateMailHero("ed@example.com", "secret5", "Edhero");
				// The reminder waits for the end of the tutorial.
				GameSession.Post("player/end_tutorial/", hs, "step", "3");
				LogInWithMail(game, "ed@example.com", "secret5");
				game.WaitFor("the reminder", () => Text("dlg_147/Description").StartsWith("Please confirm your e-mail") || CloseWheel(game));
				Assert.Contains("ed@example.com", Text("dlg_147/Description"));
				Assert.Equal("Resend", Text("dlg_147/Buttons/Button0/Label"));
				int mails = Regex.Matches(game.ServerLog(), "mail to ed@example.com: confirm").Count;
				game.Run("click dlg_147/Buttons/Button0");
				game.WaitFor("the mail sent again", () => Regex.Matches(game.ServerLog(), "mail to ed@example.com: confirm").Count == mails + 1);

				// The player opens the mail's link.
				string link = Regex.Matches(game.ServerLog(), "confirm your mail at (\\S+)")[mails].Groups[1].Value;
				using (HttpClient http = new HttpClient())
				{
					Assert.Contains("\"is_mail_confirmed\":true", http.GetStringAsync(link).Result);
				}
				Restart(game);
				game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
				Assert.Contains("\"is_mail_confirmed\":true", game.LastAnswer("init/"));
				Assert.DoesNotContain("reg_notification", game.LastAnswer("init/"));
			}
		}

		[Fact]
		public void GuestLoggingOutFromHeroEditingIsDeletedAndTheNextStartWelcomesANewPlayer()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				ClearScreen();
				game.EnterVillageAsNewGuest();
				string authKey = Regex.Match(game.LastAnswer("init/"), "\"auth_key\":\"(\\w+)\"").Groups[1].Value;
				string saved = PlayerPrefs.GetString("AUTH_DATA", string.Empty);
				game.Run("click GetHomeSceneName/VillagePanorama/Panel/Shrooms");
				game.WaitFor("the shrooms dealer", () => PlayerScene.Find("bme/Windows/Main/BtnEditHero") != null);
				game.Run("click bme/Windows/Main/BtnEditHero");
				game.WaitFor("hero editing", () => PlayerScene.Find("hero_edit/Buttons/BtnDelete") != null);
				game.Run("click hero_edit/Buttons/BtnDelete");
				// A guest is warned that the hero goes with the logout.
				game.WaitFor("the warning", () => Text("dlg_262/Description") == "A guest's hero is lost when the guest logs out. Log out anyway?");
				game.Run("click dlg_262/Buttons/Button0");
				game.WaitFor("the quit", () => Host.QuitRequested);
				Assert.Contains("POST player/delete/", game.ServerLog());
				Assert.Equal(string.Empty, PlayerPrefs.GetString("AUTH_DATA", string.Empty));
				Assert.Equal(11016, GameSession.Post("init/", null, "type", "guest", "auth_key", authKey).GetProperty("errorID").GetInt32());

				Restart(game);
				game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Guest/BtnGuest") != null);

				// A device that kept the deleted guest's key is told so, and welcomed again.
				PlayerPrefs.SetString("AUTH_DATA", saved);
				PlayerPrefs.Save();
				Restart(game);
				game.WaitFor("the refusal and the welcome dialog", () => Text("dlg_1472/Description") == "No such player" && PlayerScene.Find("Login/Guest/BtnGuest") != null);
			}
		}

		[Fact]
		public void KeepAliveOnAScreenChangeBringsWhatChangedOnTheServer()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				ClearScreen();
				game.EnterVillageAsNewGuest();
				// On another device the same guest links a mail.
				string authKey = Regex.Match(game.LastAnswer("init/"), "\"auth_key\":\"(\\w+)\"").Groups[1].Value;
				string hs = GameSession.Post("init/", null, "type", "guest", "auth_key", authKey).GetProperty("init").GetProperty("hs").GetString();
				GameSession.Post("player/set_mail/", hs, "mail", "fay@example.com", "password", "secret6");

				// A move to another screen sends the keep-alive, whose user table the game takes in.
				game.Run("click GetHomeSceneName/VillagePanorama/Panel/BtnMansion");
				game.WaitFor("the keep-alive", () => game.LastAnswer("blank/").Contains("fay@example.com"));
				game.WaitFor("the mail login kept", () => PlayerPrefs.GetString("AUTH_DATA", string.Empty).Contains("fay@example.com"));
			}
		}

		[Fact]
		public void WebPortalHandOffLogsInWithThePortalSession()
		{
			if (GameSession.InFreshGame(this))
			{
				return;
			}
			using (GameSession game = new GameSession())
			{
				Start();
				// The portal's page hands the game "server#provider#user id#session key" (its host's call to
				// InitScreen.ConnectionParametr), before the game logs in.
				typeof(GameConfig).Assembly.GetType("InitScreen").GetProperty("ConnectionParametr").SetValue(null, GameSession.ServerUrl() + "#ok#1001#portal-session-1");
				game.WaitFor("hero creation", () => PlayerScene.Find("craft_hero/InputName") != null);
				Assert.Null(PlayerScene.Find("Login"));
				Assert.Contains("type=ok ok=portal-session-1", game.LastRequest("init/"));
				Assert.Contains("\"hs\":", game.LastAnswer("init/"));
			}
		}

		#region Helpers

		/// <summary>
		/// Starts the game and logs in from the welcome dialog with the mail and password, to the village.
		/// </summary>
		private static void LogInWithMail(GameSession game, string mail, string password)
		{
			Start();
			game.WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Mail/BtnDone") != null);
			game.Run("wait 0.5");
			game.Run("type Login/Mail/InputMail " + mail);
			game.Run("type Login/Mail/InputPass " + password);
			game.Run("click Login/Mail/BtnDone");
			game.WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null && PlayerScene.Find("HudObjectName/Hud/BtnSettings") != null);
		}

		/// <summary>
		/// Settings, then Login: the panel of the logins.
		/// </summary>
		private static void OpenLogins(GameSession game)
		{
			game.WaitFor("the settings button", () => PlayerScene.Find("HudObjectName/Hud/BtnSettings") != null);
			game.Run("click HudObjectName/Hud/BtnSettings");
			game.WaitFor("the settings", () => PlayerScene.Find("GetMenuPanelName/ButtonLogin") != null);
			game.Run("click GetMenuPanelName/ButtonLogin");
			game.WaitFor("the logins", () => Text("Login/Scroll/Table/Mail/BtnAttach/Label").Length > 0);
		}

		/// <summary>
		/// Closes the daily wheel's offer if it is open ("Not now"); false, so that a wait goes on.
		/// </summary>
		private static bool CloseWheel(GameSession game)
		{
			if (Text("dlg_147/Description") == "Your free spin of the day is ready.")
			{
				game.Run("click dlg_147/Buttons/Button1");
			}
			return false;
		}

		/// <summary>
		/// What the Player says to the command.
		/// </summary>
		private static string RunAndSay(GameSession game, string command)
		{
			int before = game.Output.ToString().Length;
			game.Run(command);
			return game.Output.ToString().Substring(before);
		}

		private static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		/// <summary>
		/// Clears the game's static screen holder and list of open dialogs, which outlive the engine's reset between
		/// the sessions of one test run (in a player, each start is a new process).
		/// </summary>
		private static void ClearScreen()
		{
			typeof(GameConfig).Assembly.GetType("ScreenHandler").GetField("currentScreen", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			((System.Collections.IDictionary)typeof(GameConfig).Assembly.GetType("DialogManager").GetProperty("DialogListNGUI", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		}

		/// <summary>
		/// Starts the game, its screen holder cleared first.
		/// </summary>
		private static void Start()
		{
			ClearScreen();
			PlayerScene.Build();
		}

		/// <summary>
		/// Quits the game and starts it again with the same saved data, as the player does.
		/// </summary>
		private static void Restart(GameSession game)
		{
			game.Run("quit");
			PlayerScene.Shutdown();
			Host.Reset();
			Start();
		}

		/// <summary>
		/// The text of the label at the path, empty while there is none.
		/// </summary>
		private static string Text(string path)
		{
			GameObject label = PlayerScene.Find(path);
			return label == null ? string.Empty : label.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A mail account with a hero, made as the game makes one (init/ with the password's MD5, then set_skin/);
		/// its session id.
		/// </summary>
		private static string CreateMailHero(string mail, string password, string name)
		{
			string hs = GameSession.Post("init/", null, "type", "mail", "mail", mail, "password", Md5(password)).GetProperty("init").GetProperty("hs").GetString();
			GameSession.Post("player/set_skin/", hs, "name", name, "race", "1", "gender", "m");
			return hs;
		}

		#endregion
	}
}
