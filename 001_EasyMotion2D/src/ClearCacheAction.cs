/*
 * When clean_old is set, deletes the files directly inside the cached resources directory and
 * reports any exception instead of throwing. When a callback is given, it groups the links by the
 * version prefix before the first slash and orders the groups with SortComparer. It then hands the
 * flattened links, the size and the base URL to the callback in a ScreenOpenArgs, with timestr as
 * the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class ClearCacheAction : Action
{
	internal ClearCacheAction(string timestr, string base_url, ArrayList lst, bool clean_old, int size, System.EventHandler evnt)
	{
		if(clean_old)
		{
			// An exception stops the remaining deletes, but the callback part below still runs.
			try
			{
				string dir = ResourcesProc.GetCachedDirectory();
				if(Directory.Exists(dir))
				{
					DirectoryInfo info = new DirectoryInfo(dir);
					FileInfo[] files = info.GetFiles();
					for(int i = 0; i < files.Length; i++)
					{
						File.Delete(files[i].FullName);
					}
				}
			}
			catch(System.Exception ex)
			{
				ErrorReportException.SentFormattedMSG("clear_resources error:" + ex.Message, string.Empty);
			}
		}
		if(evnt != null)
		{
			var byVersion = new SortedDictionary<Version, List<string>>(new SortComparer());
			ScreenOpenArgs args = new ScreenOpenArgs();
			for(int i = 0; i < lst.Count; i++)
			{
				string[] parts = ((string)lst[i]).Split('/');
				// For example, "1.2/a.png" joins the 1.2 group. A prefix that is not a version
				// string makes the Version constructor throw.
				Version version = new Version(parts[0]);
				if(!byVersion.ContainsKey(version))
				{
					byVersion.Add(version, new List<string>());
				}
				string link = (string)lst[i];
				byVersion[version].Add(link);
			}
			ArrayList links = new ArrayList();
			foreach(KeyValuePair<Version, List<string>> pair in byVersion)
			{
				links.AddRange(pair.Value.ToArray());
			}
			args.m_links = links;
			args.m_Size = size;
			args.m_BaseUrl = base_url;
			if(evnt != null)
			{
				evnt(timestr, args);
			}
		}
	}
}
