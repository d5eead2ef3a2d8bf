/*
 * Runs the settings menu: Start fills the checkboxes, sliders and language list from World,
 * PlayerPrefs, GameSettings and the login state. The remaining handlers write each change back to
 * World, PlayerPrefs or the server. Language entries are clones of the inactive blank template,
 * placed in langGrid. Closing destroys the settings panel found by its path.
 */
using UnityEngine;

public class MainMenuHandler : MonoBehaviour
{
	#region Variables and Properties

	[SerializeField]
	UIWidget m_SpriteTango = null;
	[SerializeField]
	UIWidget m_SpriteSecure = null;
	[SerializeField]
	UISprite m_Arrows = null;

	public UILabel MenuHeader;
	
	public UILabel m_Version = null;

	public Transform blank;
	public UIGrid langGrid;
	public UICheckbox addFriends;

	#endregion

	void Awake()
	{
		// The template is deactivated right away, so only its clones made in CreateLanguage show
		// up.
		blank.parent = this.transform; // For correct view of blank
		TransformTools.SetActiveRecursively(blank.gameObject, false);
		TransformTools.SetActiveRecursively(m_SpriteTango.gameObject, false);
	}

	void Start()
	{
		UpdateView();

		if (m_Version != null)
		{
			m_Version.text = "version: " + ServerHandler.ClientVersion;
		}
	}

	private void UpdateView()
	{
		addFriends.SetChecked(World.GetCharacter().AddFriendsPreference, false);

		// The login button is hidden for the mgates and ok providers.
		if (LoginHandler.authData.CurrentType() == AuthProvider.mgates ||
			 LoginHandler.authData.CurrentType() == AuthProvider.ok)
		{
			TransformTools.SetActiveRecursively(GameObject.Find("ButtonLogin"), false); 
		}

		UICheckbox arrowsCheck = GameObject.Find("CheckBoxArrow").GetComponent<UICheckbox>();
		// A SHOW_ARROWS pref of 1 means show arrows; a missing pref defaults to 0, which means
		// hidden.
		bool isShowArrows = (PlayerPrefs.GetInt("SHOW_ARROWS", 0) == 1);

		// Arrows is disabled
		if (ScreenScaler.IsArrowDisabled())
		{
			// When arrows are disabled this overrides the pref: the box is unchecked, its collider
			// is disabled so it can't be toggled, and the arrow sprite turns grey.
			isShowArrows = false;
			arrowsCheck.collider.enabled = false;
			if (m_Arrows != null)
			{
				m_Arrows.color = Color.gray;
			}
		}

		arrowsCheck.SetChecked(isShowArrows);
		GameObject.Find("CheckBoxNotification").GetComponent<UICheckbox>().SetChecked(World.IsNotificationsEnabled());
		GameObject.Find("CheckBoxTooltips").GetComponent<UICheckbox>().SetChecked(World.TooltipsEnabled);
		GameObject.Find("CheckBoxMusic").GetComponent<UICheckbox>().SetChecked(World.isEnableMusic);
		GameObject.Find("CheckBoxSound").GetComponent<UICheckbox>().SetChecked(World.isEnableSFX);

		// World volumes are divided by 100 for the slider and multiplied back by 100 on change: 75
		// becomes 0.75 and then 75 again.
		GameObject.Find("SliderMusic").GetComponent<UISlider>().sliderValue = World.GetMusicVolume() / 100.0f;
		GameObject.Find("SliderSounds").GetComponent<UISlider>().sliderValue = World.GetFxVolume() / 100.0f;

		// Only ids 0 to 39 are looked up, so a language with another id gets no entry; clones are
		// created in id order.
		for (int i = 0; i < 40; i++)
		{
			if (GameSettings.Languages.ContainsKey(i))
			{
				CreateLanguage(i, GameSettings.Languages[i]);
			}
		}

		// The grid is repositioned once, after all clones are added.
		langGrid.repositionNow = true;
	}	
	
	private void CreateLanguage(int id, ServerLocale sloc)
	{
		GameObject go = (GameObject)Instantiate(blank.gameObject);
		// positionInList is zero-padded to two digits, so 3 gives "03MenuLocale" and name order
		// matches list position up to 99.
		go.name = sloc.positionInList.ToString().PadLeft(2, '0') + "MenuLocale";
		
		go.transform.parent = langGrid.transform;
		
		// Scale and position are reset after reparenting, so the grid lays the clone out from a
		// neutral transform.
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		TransformTools.SetActiveRecursively(go, true);
		
		UICheckbox check = go.GetComponentInChildren<UICheckbox>();
		check.GetComponentInChildren<UILabel>().text = sloc.locale;
		// The language id rides on the checkbox Index, and SetLanguageClick reads it back.
		check.Index = id;
		check.SetChecked(Locale.m_Locale == id, false);
	}

	private void SetAddFriendsClick(bool _checked)
	{
		// The preference is sent to the server and set locally at once, without waiting for a
		// reply.
		Packet packet = new ChangeFriendlyPacket(_checked);
		ServerHandler.QueuePacket(packet);

		World.GetCharacter().AddFriendsPreference = _checked;
	}

	private void SetLanguageClick(UICheckbox sender)
	{
		SetLanguage(true, sender.Index);
	}

	private void OnCloseSettings()
	{
		Destroy(GameObject.Find(PanelNames.GetSettingsPath()));
	}

	private void SetLanguage(bool whithInit, int lngId)
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning(lngId);
		}

		// Nothing happens without whithInit or when the language is unchanged; if InitLocale
		// returns false, m_Locale keeps the new id but nothing is saved or sent.
		if (whithInit && Locale.m_Locale != lngId)
		{
			Locale.m_Locale = lngId;
			if (Locale.InitLocale())
			{
				PlayerPrefs.SetInt("Locale", lngId);
				PlayerPrefs.Save();
				Packet packet = new SetLocalePacket(Locale.GetCurrentLocaleShortDescription());
				ServerHandler.QueuePacket(packet);

				World.Instance.UpdateLocale();
			}
		}
	}

	private void OnLoadLocale(object sender, System.EventArgs e)
	{
		if (sender != null)
		{
			// sender must be the link string, because the direct cast throws for any other type.
			string link = (string)sender;
			World.Instance.StartNamedCoroutine("LoadLocaleByLink", link);
		}
	}

	private void OnArrowClick(bool isChecked)
	{
		if (World.GetUiRoot() != null)
		{
			World.GetUiRoot().BroadcastMessage("EnableArrows", isChecked);
		}
	}

	private void NotificationClick(bool isChecked)
	{
		World.SetNotificationsEnabled(isChecked);
	}

	private void TooltipClick(bool isChecked)
	{
		World.ApplyTooltipsSetting(isChecked);
		if (World.Instance.m_UIRoot != null)
		{
			World.Instance.m_UIRoot.BroadcastMessage("ShowTooltip", isChecked);
		}
	}

	private void MusicClick(bool isChecked)
	{
		World.SetMusicEnabled2(isChecked);
	}

	private void SoundsClick(bool isChecked)
	{
		World.SetSfxEnabled(isChecked);
	}

	private void OnSliderChangeMusic(UISlider slider)
	{
		World.SetMusicVolume(slider.sliderValue * 100f);
	}

	private void OnSliderChangeSounds(UISlider slider)
	{
		World.SetFxVolume(slider.sliderValue * 100f);
	}

	private void HelpClick()
	{
		// Help always opens at its first step.
		GUIHelpHandler.m_step = 0;
		World.LoadGuiObjectWithSnap("GUIHelp", PanelNames.GetHelpPath(), true, true);
	}

	private void LoginClick()
	{
		// Settings close first; the prefs flag and property broadcast come before the account
		// dialog.
		OnCloseSettings();

		if (World.Instance != null)
		{
			PlayerPrefs.SetInt("USER_KNOW_AUTH", 1);
			World.GetUiRoot().BroadcastMessage("OnPropertyChanged");
			LoginHandler.ShowAccountAttached(false, true, true);
		}
	}

	/// <summary>
	/// Any global key closes settings, and the key itself is not checked.
	/// </summary>
	private void OnGlobalKeyClick(KeyCode key)
	{
		OnCloseSettings();
	}
}
