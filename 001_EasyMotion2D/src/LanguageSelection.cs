/*
 * Fills the attached UIPopupList with the names of Localization's non-null language assets,
 * preselects the current language, and writes popup choices back to
 * Localization.instance.currentLanguage.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection"), RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	private UIPopupList mList;
	private void Start()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();
		// The popup reports its choice by method name, so functionName must stay equal to
		// OnLanguageSelection.
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}
	
	private void UpdateList()
	{
		if (Localization.instance != null && Localization.instance.languages != null) {
			mList.items.Clear();
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i) {
				TextAsset textAsset = Localization.instance.languages[i];
				if (textAsset != null) {
					mList.items.Add(textAsset.name);
				}
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}
	
	private void OnLanguageSelection(string language)
	{
		if (Localization.instance != null) {
			Localization.instance.currentLanguage = language;
		}
	}
	
}
