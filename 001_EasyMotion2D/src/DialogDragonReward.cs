/*
 * Fills a reward dialog from a dictionary of results and builds its label text. Init reads known
 * keys into string fields and must run before Unity calls Start. Start then picks the winner or
 * non-winner layout, writes the localized description, builds the reward line and sets the item
 * image from those fields. A missing key leaves its field empty, and an empty field drops its part
 * of the text. Any button click destroys the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogDragonReward : MonoBehaviour
{
    [SerializeField]
    private UILabel m_DescFirst;
    [SerializeField]
    private UILabel m_DescOther;
    [SerializeField]
    private UILabel m_RewLabel;
    [SerializeField]
    private UITexture m_ItemImg;
    [SerializeField]
    private Transform m_Border;

	/// <summary>
	/// Set only when the first-place id equals the current character's user id; Start uses it to
	/// choose which layout is active.
	/// </summary>
	private bool m_IfWinner = false;

    private string m_Mun = string.Empty;
    private string m_Sp = string.Empty;
    private string m_Bottle = string.Empty;
    private string experience = string.Empty;
    private string karma = string.Empty;
    private string m_WinnerName = string.Empty;
    private string m_WinnerDmg = string.Empty;
    private string item_key = string.Empty;
    private string item_title = string.Empty;
    private List<Item> _itemsAll = new List<Item>();

    [SerializeField]
    private Transform m_ItemIwinner;
    [SerializeField]
    private Transform m_ItemOtherWinner;

    internal void Init(Dictionary<string, object> dic)
    {
        if (dic == null)
            return;

        if (dic.ContainsKey("first_place_id"))
        {
            // The value is unboxed straight to int, so a boxed value of any other numeric type
            // throws InvalidCastException.
            int winnerId = (int)dic["first_place_id"];
            if (winnerId == World.GetCharacter().m_UserID_int)
                m_IfWinner = true;
        }
        if (dic.ContainsKey("first_place_name"))
            m_WinnerName = (string)dic["first_place_name"];
        if (dic.ContainsKey("first_place_damage"))
            m_WinnerDmg = ((int)dic["first_place_damage"]).ToString();
        if (dic.ContainsKey("money"))
            m_Mun = ((int)dic["money"]).ToString();
        if (dic.ContainsKey("money2"))
            m_Sp = ((int)dic["money2"]).ToString();
        if (dic.ContainsKey("experience"))
            experience = ((int)dic["experience"]).ToString();
        if (dic.ContainsKey("karma"))
            karma = ((int)dic["karma"]).ToString();
        if (dic.ContainsKey("first_place_item"))
        {
            item_key = (string)dic["first_place_item"];
            // An empty key leaves m_Bottle empty, which later hides the item border in Start.
            if (item_key != string.Empty)
                m_Bottle = World.GetResourceName(item_key, false);
        }
        if (dic.ContainsKey("first_place_item_title"))
            item_title = Item.LocalizeTitles((string)dic["first_place_item_title"]);
    }

    private void Start()
    {
        if (m_IfWinner)
        {
            // The winner's text puts the full reward list, plus the item line from GetItemData, in
            // place of the &item_data token.
            m_DescFirst.text = Locale.GetText(2003).Replace("&item_data", GetItemData());
            TransformTools.SetActiveRecursively(m_ItemIwinner.gameObject, true);
            TransformTools.SetActiveRecursively(m_ItemOtherWinner.gameObject, false);
            
        }
        else
        {
			string itemData = string.Empty;
            // Non-winners see only the item title, not the reward amounts, and the winner's name
            // is wrapped in an NGUI color tag.
            if (item_title != string.Empty) itemData = Locale.GetText(2081) + "  [f07b99]" + item_title + " [-] ";
			m_DescOther.text = Locale.GetText(2002).Replace("&item_data", itemData).Replace("&name", "[f07b99]" + m_WinnerName + "[-]");
            TransformTools.SetActiveRecursively(m_ItemIwinner.gameObject, false);
            TransformTools.SetActiveRecursively(m_ItemOtherWinner.gameObject, true);
        }
		
		string shrooms = ColorManager.GetColorNGUI(EColor.shrooms) + m_Sp + "[-] [i:i_shroo] ";
		
        // Gold is always shown, even when m_Mun is empty; the other parts appear only when their
        // field is non-empty. With money 100, karma 5 and no money2 or experience, this gives the
        // gold color tag followed by "100[-] [i:i_gold] [a071fc]5[-] [i:i_karma] ".
        m_RewLabel.text = ColorManager.GetColorNGUI(EColor.gold) + m_Mun + "[-] [i:i_gold] " + (m_Sp == string.Empty ? string.Empty : shrooms ) + (experience == string.Empty ? string.Empty : experience + " [i:i_exper]") + (karma == string.Empty ? string.Empty : "[a071fc]" + karma + "[-] [i:i_karma] ");
        m_ItemImg.useMaxHeight = true;
        m_ItemImg.maxHeight = 40f;
        m_ItemImg.m_UseAutoPixelPerfect = true;
        m_ItemImg.TextureName = m_Bottle;
        // With no item texture, the border around the image is hidden.
        if (m_Bottle == string.Empty)
            TransformTools.SetActiveRecursively(m_Border.gameObject, false);
    }

    private string GetItemData()
    {
        string itemData = string.Empty;
        if (!string.IsNullOrEmpty(item_title))
        {
            itemData = Locale.GetText(2081) + "  [f07b99]" + item_title + " [-] ";
        }
		// Follows the same pattern as the reward label, but experience gets a trailing space and
		// the item line is appended last.
		string champw = ColorManager.GetColorNGUI(EColor.gold) + m_Mun.ToString() + "[-] [i:i_gold] " + (m_Sp == string.Empty ? string.Empty : ColorManager.GetColorNGUI(EColor.shrooms) + m_Sp + "[-] [i:i_shroo] " ) + (experience == string.Empty ? string.Empty : experience + " [i:i_exper] ") + (karma == string.Empty ? string.Empty : "[a071fc]" + karma + "[-] [i:i_karma] ") + itemData;
        return champw;
    }

    /// <summary>
    /// Every button closes the dialog by destroying its GameObject.
    /// </summary>
    private void OnClickBtn(EButton bt)
    {
        Destroy(gameObject);
    }
}
