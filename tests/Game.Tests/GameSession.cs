// The game as a player starts it, for the tests: the Player's own scene and commands, a copy of the data folder and
// the player's saved data in a temporary folder, and the server stand-in's built program on a free port (the copy's
// config names that port, written by the game's own config writer). The engine's state is global, so the tests run
// one at a time; the game keeps its state in static fields, so each test plays in a fresh load of the game's
// assemblies, as a new start of the program would have it (InFreshGame).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public sealed class GameSession : IDisposable
	{
		private readonly string m_Root;
		private readonly Process m_Server;
		private Thread m_ServerLogReader;
		private readonly StringBuilder m_ServerLog = new StringBuilder();

		/// <summary>
		/// What the commands printed.
		/// </summary>
		public readonly StringWriter Output = new StringWriter();

		/// <summary>
		/// Runs the calling test method again in a fresh load of the game's assemblies and returns true, so that the
		/// caller returns; in that fresh load it returns false and the test goes on.
		/// </summary>
		public static bool InFreshGame(object test, [CallerMemberName] string method = "")
		{
			if (AssemblyLoadContext.GetLoadContext(typeof(GameSession).Assembly) != AssemblyLoadContext.Default)
			{
				return false;
			}
			FreshGame fresh = new FreshGame();
			try
			{
				Type type = fresh.LoadFromAssemblyPath(typeof(GameSession).Assembly.Location).GetType(test.GetType().FullName);
				object instance = Activator.CreateInstance(type);
				try
				{
					type.GetMethod(method).Invoke(instance, null);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			finally
			{
				fresh.Unload();
			}
			return true;
		}

		/// <summary>
		/// The game's own assemblies, loaded anew; the framework and xunit are shared.
		/// </summary>
		private sealed class FreshGame : AssemblyLoadContext
		{
			private static readonly string[] m_Own = { "EasyMotion2D", "UnityEngine", "DalvaNex", "Player", "Game.Tests" };

			public FreshGame() : base(true)
			{
			}

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return Array.IndexOf(m_Own, name.Name) >= 0 && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
			}
		}

		/// <summary>
		/// A data copy, and the server stand-in started with the settings given (name, value, ...; see the README).
		/// </summary>
		public GameSession(params string[] serverSettings)
		{
			m_Root = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
			string data = Path.Combine(m_Root, "data");
			CopyFolder(Path.Combine(DataFolder(), "Resources"), Path.Combine(data, "Resources"));
			CopyFolder(Path.Combine(DataFolder(), "StreamingAssets"), Path.Combine(data, "StreamingAssets"));
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_ROOT", Path.Combine(m_Root, "player"));

			int port = FreePort();
			m_Server = StartServer(port, serverSettings);

			Host.Reset();
			GameConfig config = GameConfig.Read();
			config.Hosts[config.ActiveHost] = "http://127.0.0.1:" + port + "/api/";
			config.SaveForGame();
			Host.Reset();
		}

		public void Dispose()
		{
			Host.Reset();
			if (!m_Server.HasExited)
			{
				m_Server.Kill();
			}
			// Its log is read to the end before the process's streams are closed.
			m_ServerLogReader.Join();
			m_Server.Dispose();
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_ROOT", null);
			try
			{
				Directory.Delete(m_Root, true);
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// Starts the game and plays the start path as a new guest: hero creation with a generated name, then the
		/// village with the HUD.
		/// </summary>
		public void EnterVillageAsNewGuest()
		{
			PlayerScene.Build();
			WaitFor("the welcome dialog", () => PlayerScene.Find("Login/Guest/BtnGuest") != null);
			Run("click Login/Guest/BtnGuest");
			WaitFor("hero creation", () => PlayerScene.Find("craft_hero/InputName") != null);
			Run("click craft_hero/BTN_Random");
			WaitFor("a generated name", () => PlayerScene.Find("craft_hero/InputName").GetComponent<UIInput>().text.Length > 0);
			Run("click craft_hero/Buttons/BtnDone");
			WaitFor("the name check", () => PlayerScene.Find("GUIDlgNameConfirm/Buttons/BtnOk") != null);
			Run("click GUIDlgNameConfirm/Buttons/BtnOk");
			WaitFor("the village", () => PlayerScene.Find("GetHomeSceneName/VillagePanorama") != null);
			WaitFor("the HUD", () => PlayerScene.Find("HudObjectName/Hud/Gold/Label") != null);
		}

		/// <summary>
		/// Leaves the tutorial as a player does (its close button, then Yes): the shop's goods are then one's own to
		/// handle.
		/// </summary>
		public void LeaveTutorial()
		{
			WaitFor("the tutorial", () => PlayerScene.Find("GetTutorGuiName/BtnClose") != null);
			Run("click GetTutorGuiName/BtnClose");
			WaitFor("the tutorial's question", () => PlayerScene.Find("dlg_50401/Buttons/Button0") != null);
			Run("click dlg_50401/Buttons/Button0");
			// Its answer is applied before the merchant's goods are asked for again.
			WaitFor("the tutorial left", () =>
			{
				string log = ServerLog();
				int end = log.IndexOf("POST player/end_tutorial/", StringComparison.Ordinal);
				return end >= 0 && log.IndexOf("POST v2/shop/items/", end, StringComparison.Ordinal) > 0;
			});
			Run("wait 1");
		}

		/// <summary>
		/// Two clicks in a row on a slot: the inventory's double click.
		/// </summary>
		public void DoubleClick(string path)
		{
			Run("click " + path);
			Run("click " + path);
		}

		/// <summary>
		/// One typed command of the Player; it must be taken.
		/// </summary>
		public void Run(string command)
		{
			Assert.True(PlayerScene.Run(command, Output), command);
		}

		/// <summary>
		/// Runs frames until the condition holds (at most 30 seconds of the game).
		/// </summary>
		public void WaitFor(string what, Func<bool> condition)
		{
			for (int i = 0; i < 30 * PlayerScene.FramesPerSecond; i++)
			{
				if (condition())
				{
					return;
				}
				PlayerScene.Frame();
			}
			Assert.Fail("not reached: " + what + "\n" + Output + "\n" + string.Join("\n", Host.Errors) + "\nserver:\n" + ServerLog());
		}

		/// <summary>
		/// Each request the server stand-in took (path and fields) and its answer.
		/// </summary>
		public string ServerLog()
		{
			lock (m_ServerLog)
			{
				return m_ServerLog.ToString();
			}
		}

		/// <summary>
		/// The server log's line of the last request to the path; empty when there is none.
		/// </summary>
		public string LastRequest(string path)
		{
			string[] lines = ServerLog().Split('\n');
			for (int i = lines.Length - 1; i >= 0; i--)
			{
				if (lines[i].Contains(" POST " + path))
				{
					return lines[i];
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The server log's answer ("  -> {...}") to the last request to the path; empty when there is none.
		/// </summary>
		public string LastAnswer(string path)
		{
			string[] lines = ServerLog().Split('\n');
			for (int i = lines.Length - 1; i >= 0; i--)
			{
				if (lines[i].Contains(" POST " + path))
				{
					for (int j = i + 1; j < lines.Length; j++)
					{
						if (lines[j].StartsWith("  -> ", StringComparison.Ordinal))
						{
							return lines[j].TrimEnd('\r');
						}
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// How many times the part stands in the server log.
		/// </summary>
		public int CountOf(string part)
		{
			string log = ServerLog();
			int count = 0;
			for (int i = log.IndexOf(part, StringComparison.Ordinal); i >= 0; i = log.IndexOf(part, i + part.Length, StringComparison.Ordinal))
			{
				count++;
			}
			return count;
		}

		/// <summary>
		/// The server stand-in's address, as the game's config names it.
		/// </summary>
		public static string ServerUrl()
		{
			GameConfig config = GameConfig.Read();
			return config.Hosts[config.ActiveHost];
		}

		/// <summary>
		/// A request to the server stand-in as a client sends it (form fields, ?hs=); the answer's vars.
		/// </summary>
		public static JsonElement Post(string path, string hs, params string[] fields)
		{
			List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
			for (int i = 0; i + 1 < fields.Length; i += 2)
			{
				form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			}
			using (HttpClient http = new HttpClient())
			{
				string url = ServerUrl() + path + (hs == null ? string.Empty : "?hs=" + hs);
				HttpResponseMessage response = http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
				using (JsonDocument document = JsonDocument.Parse(response.Content.ReadAsStringAsync().Result))
				{
					return document.RootElement.GetProperty("vars").Clone();
				}
			}
		}

		private static string DataFolder([CallerFilePath] string thisFile = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "001_EasyMotion2D"));
		}

		private static void CopyFolder(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			}
			foreach (string dir in Directory.GetDirectories(from))
			{
				CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// The server stand-in's built program (copied beside the tests), listening on the port.
		/// </summary>
		private Process StartServer(int port, string[] settings)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet");
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
			start.ArgumentList.Add("--port");
			start.ArgumentList.Add(port.ToString());
			// It serves the locale files of the data copy.
			start.Environment["GAMESERVER_DATA_PATH"] = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			for (int i = 0; i < settings.Length; i += 2)
			{
				start.Environment[settings[i]] = settings[i + 1];
			}
			start.RedirectStandardOutput = true;
			start.UseShellExecute = false;
			Process server = Process.Start(start);
			// It is ready once it has said where it listens; then its log (each request and answer) is kept.
			string line = server.StandardOutput.ReadLine();
			Assert.True(line != null && line.Contains("listening"), "the server stand-in did not start: " + line);
			m_ServerLogReader = new Thread(() =>
			{
				string logLine;
				while ((logLine = server.StandardOutput.ReadLine()) != null)
				{
					lock (m_ServerLog)
					{
						m_ServerLog.AppendLine(logLine);
					}
				}
			});
			m_ServerLogReader.IsBackground = true;
			m_ServerLogReader.Start();
			return server;
		}
	}
}
