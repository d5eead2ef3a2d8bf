using UnityEngine;

/// <summary>
/// Localization support inspector-friendly component script.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : MonoBehaviour
{
	public string key;

	string mLanguage;
	bool mStarted = false;

	void OnLocalize (Localization loc)
	{
		// Runs only when the language differs from the one last applied, so repeated calls do
		// nothing.
		if (mLanguage != loc.currentLanguage)
		{
			UIWidget w = GetComponent<UIWidget>();
			UILabel lbl = w as UILabel;
			UISprite sp = w as UISprite;

			// If no key has been set, use the label's text as the localization key.
			if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

			// If we still don't have a key, use the widget's name as the key
			string val = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);

			if (lbl != null) lbl.text = val;
			else if (sp != null)
			{
				// The localized value is used as a sprite name, then the sprite is resized to its
				// pixel size.
				sp.spriteName = val;
				sp.MakePixelPerfect();
			}
			mLanguage = loc.currentLanguage;
		}
	}

	/// <summary>
	/// The mStarted guard leaves the first pass to Start. Later re-enables apply a language change
	/// made while the object was disabled.
	/// </summary>
	void OnEnable ()
	{
		if (mStarted && Localization.instance != null)
			OnLocalize(Localization.instance);
	}

	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) OnLocalize(Localization.instance);
	}
}
