/*
 * Supplies localized strings by numeric id, falling back to English. Text of the form id;{"text"}
 * is parsed into dictionaries: the English resource once into the default table, then, for the
 * current locale, the bundled resource, with a cached file's entries laid over it. GetText
 * initialises on first use and looks in the current table, then in English; GetText(string) first
 * maps a fixed name to an id. Setting m_Locale to a new value reloads everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

public static class Locale
{
	private static Dictionary<int, string> m_local_data = new Dictionary<int, string>();

	private static Dictionary<int, string> m_default_en_locales = new Dictionary<int, string>();

	private static bool initLocale = false;

	private static string url = string.Empty;

	/// <summary>
	/// GetSupportedLocale lists 30 as Russian; the id is cast to SystemLanguage and
	/// SystemLanguageShort to name the locale and its resource file.
	/// </summary>
	internal static int _locale = 30;

	internal static int m_Locale
	{
		get
		{
			return Locale._locale;
		}
		set
		{
			// Reloads when the value changes, and also on any set while initLocale is still false.
			bool flag = Locale._locale != value;
			Locale._locale = value;
			if (flag || !Locale.initLocale)
			{
				Locale.InitLocale();
			}
		}
	}

	public static string GetCurrentLocale()
	{
		return ((SystemLanguage)Locale.m_Locale).ToString();
	}

	public static int GetCurrentLocaleInt()
	{
		return Locale.m_Locale;
	}

	public static string GetCurrentLocaleShortDescription()
	{
		string text = ((SystemLanguageShort)Locale.m_Locale).ToString();
		return text;
	}

	public static Dictionary<int, string> GetSupportedLocale()
	{
		return Locale.GetSupportedLocale(0);
	}

	private static void OnLoadedLocleLst(UnityEngine.Object assigned, WrapAssignDelegate wd)
	{
	}

	public static void InitLocaleForWeb(string text)
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		Locale.InitLocaleWeb(text, dictionary);
		Locale.UpdateLocales(dictionary);
	}

	/// <summary>
	/// Keys are shifted by startIndex; the overload without arguments uses 0.
	/// </summary>
	public static Dictionary<int, string> GetSupportedLocale(int startIndex)
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(startIndex + 10, SystemLanguage.English.ToString());
		dictionary.Add(startIndex + 30, SystemLanguage.Russian.ToString());
		dictionary.Add(startIndex + 6, SystemLanguage.Chinese.ToString());
		dictionary.Add(startIndex + 15, SystemLanguage.German.ToString());
		dictionary.Add(startIndex + 27, SystemLanguage.Polish.ToString());
		return dictionary;
	}

	/// <summary>
	/// Counts consecutive ids present from lowId upward, stopping at upId or the first gap.
	/// Example: with keys 100–103, lowId 100 and upId 103 give 3, and an absent lowId gives 0.
	/// </summary>
	public static int GetCountInRange(int lowId, int upId)
	{
		int num = lowId;
		int num2 = 0;
		while (Locale.m_local_data.ContainsKey(num))
		{
			num++;
			num2++;
			if (num >= upId)
			{
				break;
			}
		}
		return num2;
	}

	/// <summary>
	/// Returns true when the whole file was read. Any exception is logged and reported and gives
	/// false, and entries read before the failure stay in dic.
	/// </summary>
	internal static bool Load(string url, Dictionary<int, string> dic)
	{
		bool flag;
		try
		{
			string text = string.Empty;
			using (FileStream fileStream = new FileStream(url, FileMode.Open))
			{
				using (StreamReader streamReader = new StreamReader(fileStream))
				{
					bool flag2 = true;
					string text2 = string.Empty;
					int num = 0;
					while ((text = streamReader.ReadLine()) != null)
					{
						if (flag2)
						{
							int num2 = text.IndexOf(';');
							if (num2 == -1)
							{
								continue;
							}
							string value = text.Substring(0, num2);
							text = text.Remove(0, num2 + 1);
							int num3 = 0;
							if (int.TryParse(value, out num3))
							{
								num = num3;
								flag2 = false;
							}
						}
						if (text.EndsWith("\"}"))
						{
							text2 += text;
							if (text2.StartsWith("{\""))
							{
								text2 = text2.Remove(0, 2);
							}
							text2 = text2.Remove(text2.Length - 2, 2);
							// A repeated id replaces the earlier text only when the new text is
							// non-empty.
							if (!dic.ContainsKey(num))
							{
								dic.Add(num, text2);
							}
							else if (text2 != string.Empty)
							{
								dic[num] = text2;
							}
							text2 = string.Empty;
							flag2 = true;
						}
						else
						{
							text2 += text;
						}
					}
				}
			}
			flag = true;
		}
		catch (Exception ex)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("Error " + ex.Message);
			}
			ErrorReportException.SentFormattedMSG("Error " + ex.Message, "Locale");
			flag = false;
		}
		return flag;
	}

	public static string GetText(int id)
	{
		// Zero and negative ids are never looked up.
		if (id <= 0)
		{
			return string.Empty;
		}
		if (!Locale.initLocale)
		{
			Locale.InitLocale();
		}
		// Lookup order: non-blank current-locale text, then non-blank English text, then "{NOT
		// TRANSLATED}" when debug logging is on, else empty. An id missing from both tables gives
		// empty.
		if (Locale.m_local_data.ContainsKey(id))
		{
			if (Locale.m_local_data[id].Trim() == string.Empty)
			{
				if (Locale.m_default_en_locales.ContainsKey(id) && Locale.m_default_en_locales[id].Trim() != string.Empty)
				{
					return Locale.m_default_en_locales[id];
				}
				if (World.UseDebugLog)
				{
					return "{NOT TRANSLATED}";
				}
				return string.Empty;
			}
			else
			{
				return Locale.m_local_data[id];
			}
		}
		else
		{
			if (Locale.m_default_en_locales.ContainsKey(id))
			{
				if (Locale.m_default_en_locales[id].Trim() == string.Empty)
				{
					if (World.UseDebugLog)
					{
						return "{NOT TRANSLATED}";
					}
					return string.Empty;
				}
				else
				{
					return Locale.m_default_en_locales[id];
				}
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Texts asked for by name: each name stands for a locale id of its own (free of the numeric
	/// ids the code uses), and the locale data carries the text under that id.
	/// </summary>
	private static Dictionary<string, int> m_NamedIds = new Dictionary<string, int>
	{
		{ "confirmation", 50701 },
		{ "info", 50702 },
		{ "time_skip", 50703 },
		{ "not_enough_gold", 50704 },
		{ "not_enough_shrooms", 50705 },
		{ "not_enough_gold_msg_forge", 50706 },
		{ "not_enough_shrooms_msg_forge", 50707 },
		{ "not_enough_shrooms_msg_hire_assistants", 50708 },
		{ "forge_cancel_crafting_msg", 50709 },
		{ "forge_return_payment", 50710 },
		{ "m_cost_description_for_forge", 50711 },
		{ "m_cost_description_in_shroom_for_forge", 50712 },
		{ "weekly_tournaments_help", 50713 },
		{ "wheel_of_fortune_timer", 50714 },
		{ "wheel_of_fortune_timer_0", 50715 },
	};

	/// <summary>
	/// The text of a named entry; an unknown name gives an empty string, like an unknown id.
	/// </summary>
	public static string GetText(string name)
	{
		int id;
		if (!Locale.m_NamedIds.TryGetValue(name, out id))
		{
			return string.Empty;
		}
		return Locale.GetText(id);
	}

	public static bool WebFileExists(string uri)
	{
		// Existence is judged from a HEAD response: the result is true only for a Content-Length
		// above zero. A failed request, or a missing or unparsable header, leaves -1 or 0 and
		// gives false.
		long result = -1L;
		WebRequest webRequest = WebRequest.Create(uri);
		webRequest.Method = "HEAD";
		WebResponse webResponse;
		try
		{
			webResponse = webRequest.GetResponse();
		}
		catch
		{
			webResponse = null;
		}
		if (webResponse != null)
		{
			long.TryParse(webResponse.Headers.Get("Content-Length"), out result);
			webResponse.Close();
		}
		return result > 0L;
	}

	public static void UpdateLocales(Dictionary<int, string> from)
	{
		Locale.UpdateLocales(Locale.m_local_data, from);
	}

	/// <summary>
	/// Copies entries in, overwriting matching ids; ids found only in the target are kept.
	/// </summary>
	public static void UpdateLocales(Dictionary<int, string> to, Dictionary<int, string> from)
	{
		foreach (KeyValuePair<int, string> current in from)
		{
			if (to.ContainsKey(current.Key))
			{
				to[current.Key] = current.Value;
			}
			else
			{
				to.Add(current.Key, current.Value);
			}
		}
	}

	/// <summary>
	/// Parses like Load but from a string, clearing dic first. Lines are split on '\n' by turning
	/// each one into '$' first, so a '$' already in the text also ends a line.
	/// </summary>
	public static void InitLocaleWeb(string text, Dictionary<int, string> dic)
	{
		dic.Clear();
		string text2 = string.Empty;
		bool flag = true;
		string text3 = string.Empty;
		int num = 0;
		string text4 = text.Replace("\n", "$");
		string[] array = text4.Split(new char[]
		{
			'$'
		});
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string text5 = array2[i];
			text2 = text5;
			if (flag)
			{
				int num2 = text2.IndexOf(';');
				if (num2 == -1)
				{
					continue;
				}
				string value = text2.Substring(0, num2);
				text2 = text2.Remove(0, num2 + 1);
				int num3 = 0;
				if (int.TryParse(value, out num3))
				{
					num = num3;
					flag = false;
				}
			}
			if (text2.EndsWith("\"}"))
			{
				text3 += text2;
				if (text3.StartsWith("{\""))
				{
					text3 = text3.Remove(0, 2);
				}
				text3 = text3.Remove(text3.Length - 2, 2);
				if (!dic.ContainsKey(num))
				{
					dic.Add(num, text3);
				}
				else if (text3 != string.Empty)
				{
					dic[num] = text3;
				}
				text3 = string.Empty;
				flag = true;
			}
			else
			{
				text3 += text2;
			}
		}
	}

	public static bool InitLocale()
	{
		if (Locale.m_default_en_locales.Count == 0)
		{
			Locale.InitDefaultLocale();
		}
		string currentLocaleShortDescription = Locale.GetCurrentLocaleShortDescription();
		// The bundled file named by the short locale replaces m_local_data when present; otherwise
		// the previous table stays.
		TextAsset textAsset = (TextAsset)Resources.Load("screendefault/Locales/" + currentLocaleShortDescription);
		if (textAsset != null)
		{
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			Locale.InitLocaleWeb(textAsset.text, dictionary);
		    Locale.m_local_data = dictionary;
		}
		Locale.url = ResourcesProc.GetCachedDirectory() + "/" + currentLocaleShortDescription + ".txt";
		// initLocale becomes true only when the cached file exists and loads, so without that file
		// GetText calls InitLocale again on later lookups.
		Locale.initLocale = false;
		if (File.Exists(Locale.url))
		{
			Dictionary<int, string> dictionary2 = new Dictionary<int, string>();
			Locale.initLocale = Locale.Load(Locale.url, dictionary2);
			if (Locale.initLocale)
			{
				// For locale 10, which GetSupportedLocale lists as English, the cached entries
				// also update the English fallback table.
				if (Locale.m_Locale == 10)
				{
					Locale.UpdateLocales(Locale.m_default_en_locales, dictionary2);
				}
				Locale.UpdateLocales(dictionary2);
			}
		}
		return Locale.initLocale;
	}

	private static void InitDefaultLocale()
	{
		// Called only while the English table is empty; if the resource is missing, the table
		// stays empty and the next InitLocale tries again.
		TextAsset textAsset = (TextAsset)Resources.Load("screendefault/Locales/en");
		if (textAsset != null)
		{
			Locale.InitLocaleWeb(textAsset.text, Locale.m_default_en_locales);
		}
		else
		{
			Debug.LogError("InitDefaultLocale=null");
		}
	}
}
