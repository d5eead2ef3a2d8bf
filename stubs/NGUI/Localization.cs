// Stands in for part of the NGUI interface library: Localization, the keyed texts of the chosen language (a text asset
// of "key = value" lines). Choosing a language loads its texts, remembers the choice and sends OnLocalize to the
// interface.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Internal/Localization")]
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>
	/// The scene's localization, or null when there is none.
	/// </summary>
	public static Localization instance
	{
		get { return mInstance; }
	}

	public string startingLanguage;
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	public string currentLanguage
	{
		get
		{
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;

			if (!string.IsNullOrEmpty(value))
			{
				TextAsset asset = null;
				if (languages != null)
				{
					for (int i = 0; i < languages.Length; ++i)
					{
						if (languages[i] != null && languages[i].name == value) asset = languages[i];
					}
				}
				if (asset == null) asset = Resources.Load(value) as TextAsset;
				if (asset != null)
				{
					Load(asset);
					return;
				}
			}

			// No language of that name: no texts.
			mDictionary.Clear();
			mLanguage = value;
			PlayerPrefs.DeleteKey("Language");
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else Destroy(gameObject);
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0)
		{
			string saved = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : null;
			if (string.IsNullOrEmpty(saved)) saved = !string.IsNullOrEmpty(startingLanguage) ? startingLanguage : languages[0].name;
			currentLanguage = saved;
		}
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	/// <summary>
	/// The text of the key in the current language; the key itself when it has none.
	/// </summary>
	public string Get(string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	void Load(TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);

		mDictionary.Clear();
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = val;
		}

		UIRoot.Broadcast("OnLocalize", this);
	}
}
