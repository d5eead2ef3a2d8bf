/*
 * Shows a craft result dialog. It registers itself with DialogManager on Awake and unregisters on
 * destroy, and an Init overload fills in the localized text and an item icon capped at 90 pixels.
 * The button and Escape both destroy the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUICraftResultDialogHandler : MonoBehaviour
{
	public UILabel labelText;
	public UITexture itemIcon;
	private void Awake()
	{

        DialogManager.DialogListNGUI.Add(EMessage.CraftResultWindow, gameObject);
	}

	public void Init(String item_name, String item_texture_name, String item_level)
	{
		// Replaces the &item_name and &level placeholders with coloured text closed by [-].
		String finalStr = Locale.GetText(EMessage.CraftResultWindow).Replace("&item_name", ColorManager.GetColorNGUI(EColor.playerName) + item_name + "[-]");
		finalStr = finalStr.Replace("&level", ColorManager.GetColorNGUI(EColor.playerName) + item_level + "[-] [i:i_it_lvl]");
		labelText.text = finalStr;

		itemIcon.maxHeight = 90;
		itemIcon.maxWidth = 90;
		itemIcon.useMaxHeight = true;
		itemIcon.m_UseAutoPixelPerfect = true;
		itemIcon.TextureName = item_texture_name;
	}

	public void Init(Item item)
	{
		// The Item overload removes the level placeholder entirely.
		labelText.text = Locale.GetText(EMessage.CraftResultWindow).Replace("&item_name", ColorManager.GetColorNGUI(EColor.playerName) + item.BuildTitle() + "[-]").Replace("&level", "");

		itemIcon.maxHeight = 90;
		itemIcon.maxWidth = 90;
		itemIcon.useMaxHeight = true;
		itemIcon.m_UseAutoPixelPerfect = true;
		itemIcon.TextureName = item.key;
	}

	private void OnGlobalEscapeClick()
	{
		OnClickBtn();
	}

	private void OnClickBtn()
	{
        UnityEngine.Object.Destroy(this.gameObject);
	}

	private void OnDestroy()
	{
        DialogManager.DialogListNGUI.Remove(EMessage.CraftResultWindow);
	}
}
