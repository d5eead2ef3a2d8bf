// Stand-in for the game's server: the resources a client downloads at its start (get_last_bundle_version/), the
// data folder's locale files, served under http://127.0.0.1:PORT/res/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace GameServer
{
	internal partial class Handlers
	{
		// The version the archives are filed under (the first part of each name, "a.b.c.d", as the client orders them).
		private const string BUNDLE_VERSION = "1.0.0.0";
		private const string LOCALES_PACK = "locales.pak";

		/// <summary>
		/// The locale files (Resources/screendefault/Locales/*.txt) of the data folder: the environment variable
		/// GAMESERVER_DATA_PATH (a copy of the 001_EasyMotion2D folder, as the Player's UNITY_DATA_PATH names it),
		/// else the checkout's own.
		/// </summary>
		private static string[] LocaleFiles([CallerFilePath] string thisFile = "")
		{
			string data = Environment.GetEnvironmentVariable("GAMESERVER_DATA_PATH");
			if (string.IsNullOrEmpty(data))
			{
				data = Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "001_EasyMotion2D");
			}
			string folder = Path.Combine(data, "Resources", "screendefault", "Locales");
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.txt") : new string[0];
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		/// <summary>
		/// The archive the client unpacks into its cache (BundleArch.ExtractFromStream): the count of files, then for
		/// each its name (a BinaryWriter string), its length and its bytes.
		/// </summary>
		private static byte[] LocalesPack()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
					string[] files = LocaleFiles();
					writer.Write(files.Length);
					foreach (string file in files)
					{
						byte[] bytes = File.ReadAllBytes(file);
						writer.Write(Path.GetFileName(file));
						writer.Write(bytes.Length);
						writer.Write(bytes);
					}
				}
				return stream.ToArray();
			}
		}

		/// <summary>
		/// A file under res/: VERSION/locales.pak, or VERSION/NAME.txt, one locale file; null for any other.
		/// </summary>
		internal static byte[] ResourceFile(string path)
		{
			string name = Path.GetFileName(path);
			if (name == LOCALES_PACK)
			{
				return LocalesPack();
			}
			string file = Array.Find(LocaleFiles(), f => Path.GetFileName(f) == name);
			return file == null ? null : File.ReadAllBytes(file);
		}
	}
}
