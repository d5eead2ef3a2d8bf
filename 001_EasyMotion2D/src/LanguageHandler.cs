/*
 * Drives a server-choice screen keyed by language. Init disables checkboxes whose Index has no
 * entry in servers, picks a default locale from the system language and stores it in PlayerPrefs
 * and Locale.m_Locale. It then fills the caption and description in the system language and tells
 * every UI label to refresh. A checkbox click sets selectedLocale. OnSelect hands it to
 * onCloseDelegate, first asking for confirmation when the choice switches to or from Chinese.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class LanguageHandler : MonoBehaviour
{
	public Transform[] m_CheckBoxes;
	private int selectedLocale = 10;
	public UILabel LabelCaption;
	public UILabel LabelDescription;
	private System.EventHandler onCloseDelegate;
	private Dictionary<SystemLanguage, string> servers;
	private TestDisableEnable disableEnable;
	private void Awake()
	{
	}
	
	internal void Init(System.EventHandler _onCloseDelegate, Dictionary<SystemLanguage, string> _servers)
	{
		servers = _servers;
		onCloseDelegate = _onCloseDelegate;
		for (int i = 0; i < m_CheckBoxes.Length; i++) {
			UICheckbox componentInChildren = m_CheckBoxes[i].GetComponent<UICheckbox>();
			if (!servers.ContainsKey((SystemLanguage)componentInChildren.Index)) {
				// An unavailable box gets a trigger collider, an invisible check sprite and grey
				// versions of its other sprites.
				componentInChildren.transform.GetComponent<BoxCollider>().isTrigger = true;
				UISprite[] componentsInChildren = componentInChildren.transform.GetComponentsInChildren<UISprite>();
				for (int j = 0; j < componentsInChildren.Length; j++) {
					componentInChildren.checkSprite.color = new Color(0f, 0f, 0f, 0f);
					if (componentsInChildren[j] == componentInChildren.checkSprite) continue;
					componentsInChildren[j].color = Color.gray;
				}
			}
		}
		// Example: on a Russian system num is 30. If servers holds key 30, the selected box and
		// the saved locale are both 30. If not, and Locale supports 30, then 30 is saved but box
		// 10 is checked. Otherwise both are 10.
		int num = MapLanguageToLocale(Application.systemLanguage);
		int num2 = 10;
		if (!servers.ContainsKey((SystemLanguage)num)) {
			Dictionary<int, string> supportedLocale = Locale.GetSupportedLocale(0);
			if (supportedLocale.ContainsKey(num)) {
				selectedLocale = 10;
				num2 = num;
			} else {
				selectedLocale = 10;
				num2 = 10;
			}
		} else {
			selectedLocale = num;
			num2 = num;
		}
		PlayerPrefs.SetInt("Locale", num2);
		PlayerPrefs.Save();
		Locale.m_Locale = num2;
		SetSelected(selectedLocale);
		disableEnable = gameObject.GetComponent<TestDisableEnable>();
		LabelDescription.UpdateLabel();
		LabelCaption.UpdateLabel();
		LabelDescription.text = ComposeDescription(Application.systemLanguage);
		LabelCaption.text = ComposeCaption(Application.systemLanguage);
		LabelDescription.MarkAsChanged();
		LabelCaption.MarkAsChanged();
		// Broadcast so every UI label re-reads its text under the newly set locale.
		World.GetUiRoot().BroadcastMessage("UpdateLabel");
	}
	
	private void Start()
	{
	}
	
	private void SetSelected(int id)
	{
		for (int i = 0; i < m_CheckBoxes.Length; i++) {
			if (m_CheckBoxes[i].GetComponent<UICheckbox>().Index == id) {
				m_CheckBoxes[i].GetComponent<UICheckbox>().SetChecked(true, false);
			}
		}
	}
	
	private string ComposeCaption(SystemLanguage sl)
	{
		switch (sl) {
			case SystemLanguage.Russian:
			return "Выберите сервер";
			case SystemLanguage.Chinese:
			return "请选择游戏服务器";
			case SystemLanguage.French:
			return "Choisissez Serveur";
			case SystemLanguage.Spanish:
			return "Elige servidor";
			case SystemLanguage.German:
			return "Wählen Sie Server";
			default:
			return "Choose server:";
		}
	}
	
	private string ComposeDescription(SystemLanguage sl)
	{
		switch (sl) {
			case SystemLanguage.Russian:
			return "Пожалуйста, выберите сервер игры:";
			case SystemLanguage.Chinese:
			return "请选择游戏服务器";
			case SystemLanguage.French:
			return "S'il vous plaît choisir le serveur de jeu:";
			case SystemLanguage.Spanish:
			return "Por favor, elija el servidor del juego:";
			case SystemLanguage.German:
			return "Kies de game server";
			default:
			return "Please choose the game server:";
		}
	}
	
	private void OnSelect()
	{
		// Dialog 200 asks for confirmation when the Chinese value is picked on a non-Chinese
		// system. Dialog 201 covers the reverse case.
		if (selectedLocale == (int)SystemLanguage.Chinese && Application.systemLanguage != SystemLanguage.Chinese) {
			DialogManager.ShowDialogWindowNGUI(200, new ButtonResultHandler(OnSwitchConfirm));
		} else if (selectedLocale != (int)SystemLanguage.Chinese && Application.systemLanguage == SystemLanguage.Chinese) {
			DialogManager.ShowDialogWindowNGUI(201, new ButtonResultHandler(OnSwitchConfirm));
		} else {
			// The chosen locale is passed as the delegate's sender, boxed, and the args are null.
			onCloseDelegate(selectedLocale, null);
		}
	}
	
	private bool OnSwitchConfirm(object sender, EButton bt)
	{
		if (bt == EButton.Yes) {
			onCloseDelegate(selectedLocale, null);
		}
		// Returns true for any button, but only Yes closes the screen with the selection.
		return true;
	}
	
	private void OnCheckBoxClick(UICheckbox sender)
	{
		selectedLocale = sender.Index;
		if (World.UseDebugLog) {
			Debug.LogWarning(selectedLocale);
		}
	}
	
	/// <summary>
	/// Any language not listed maps to 10. Russian, Belarusian and Ukrainian all map to 30.
	/// </summary>
	internal static int MapLanguageToLocale(SystemLanguage sl)
	{
		int localeId = 10;
		switch (sl) {
			case SystemLanguage.Russian:
			localeId = 30;
			break;
			case SystemLanguage.Belarusian:
			localeId = 30;
			break;
			case SystemLanguage.Polish:
			localeId = 27;
			break;
			case SystemLanguage.Ukrainian:
			localeId = 30;
			break;
			case SystemLanguage.Spanish:
			localeId = 34;
			break;
			case SystemLanguage.French:
			localeId = 14;
			break;
			case SystemLanguage.Chinese:
			localeId = 6;
			break;
			case SystemLanguage.German:
			localeId = 15;
			break;
		}
		return localeId;
	}
	
}
