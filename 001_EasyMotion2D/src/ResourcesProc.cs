using System.IO;
using UnityEngine;

/// <summary>
/// Where the downloaded resources live: the cache folder (bundles, list_bundles.txt, locale and
/// table texts, and the time stamp of the last complete download) and the asset path list read in
/// path-list mode.
/// </summary>
internal class ResourcesProc
{
	/// <summary>
	/// Application.temporaryCachePath/resources, without a trailing '/'. The folder is made by
	/// World.Start.
	/// </summary>
	internal static string GetCachedDirectory()
	{
		return Application.temporaryCachePath + "/resources";
	}

	/// <summary>
	/// The file in the cache folder that holds the update_time of the last complete download.
	/// A bundle that can't be read from the cache deletes this file, so the next start downloads
	/// the resources again.
	/// </summary>
	internal static string GetTimeFileName()
	{
		return "update_time.txt";
	}

	/// <summary>
	/// The path list under Application.dataPath/gamedata/, lines "name;path;type;root;ext".
	/// </summary>
	internal static string GetAssetPathListFileName()
	{
		return "pathlist.txt";
	}

	/// <summary>
	/// Types that ResourceHandler serves from its specific resources and so must be loaded ahead.
	/// </summary>
	internal static bool IsPreloadedType(string type)
	{
		return type == "TextAsset" || type == "Shader" || type == "Font";
	}

	/// <summary>
	/// Checks that every bundle of list_bundles.txt is in the cache folder; text lists the missing
	/// names, one a line, and is empty when all are there.
	/// </summary>
	internal static void CheckAllResources(out string text)
	{
		text = string.Empty;
		string dir = GetCachedDirectory();
		if (!File.Exists(dir + "/list_bundles.txt"))
		{
			text = "list_bundles.txt\n";
			return;
		}
		foreach (string line in File.ReadAllLines(dir + "/list_bundles.txt"))
		{
			string name = line.Split(';')[0].Trim().ToLower();
			if (name != string.Empty && !File.Exists(dir + "/" + name + ".u3d"))
			{
				text += name + "\n";
			}
		}
	}
}
