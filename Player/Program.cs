// The start: `dotnet run --project Player` plays the engine's part for the game, as a Unity player does with the
// game's first scene. It builds the scene (PlayerScene.Build), then runs frames at 30 a second until the game asks
// to quit, and between frames reads the typed commands of standard input (PlayerScene.Run): click, drag, touch, type,
// key, wait, show, quit. The game's own log goes to standard error; the answers to the commands go to standard output.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Player
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					lines.Add(line);
				}
				// The end of the input is the user leaving: the game quits as on `quit`.
				lines.Add("quit");
			});
			reader.IsBackground = true;

			PlayerScene.Build();
			Console.WriteLine("Player: the game runs (commands: click PATH, drag PATH DX DY | drag PATH PATH, touch X Y, type PATH TEXT, key NAME, wait SECONDS, show [PATH], quit)");
			reader.Start();

			while (!Host.QuitRequested)
			{
				string command;
				if (lines.TryTake(out command))
				{
					PlayerScene.Run(command, Console.Out);
				}
				if (!Host.QuitRequested)
				{
					PlayerScene.Frame();
				}
			}
			PlayerScene.Shutdown();
			Console.WriteLine("Player: the game has quit");
			return 0;
		}
	}
}
