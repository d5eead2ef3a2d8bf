/*
 * Shows the gifts a player has received, next to their avatar, name, level and race. Init fills
 * the header from a CharacterInfo and clones a hidden row template for each gift in the item bag,
 * or shows an empty-state label when there are none. The static giftsIsActive flag is true from
 * Start until the window is destroyed. The Gifts button opens the gift shop for the same character
 * before this window reports the button and destroys itself. Escape and Back close the window
 * without notifying the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftsUserHandler : MonoBehaviour
{
	internal static Vector3 DefaultScale;

	/// <summary>
	/// Set in Start and cleared in OnDestroy; because it is static, it reflects whichever such
	/// window last started or was destroyed.
	/// </summary>
	public static bool giftsIsActive;

	[SerializeField]
	private UITable m_Table;

	[SerializeField]
	private UILabel m_LabelEmpty;

	[SerializeField]
	private Transform item_template;

	[SerializeField]
	private UISlicedSprite m_AvaBG;

	[SerializeField]
	private UITexture m_Head;

	/// <summary>
	/// When assigned, receives a SetPlayer message with the character at the end of Init.
	/// </summary>
	[SerializeField]
	private Transform m_GiftBox;

	[SerializeField]
	private UILabel m_LabelName;

	[SerializeField]
	private UILabel m_LabelLevel;

	[SerializeField]
	private UILabel m_Labelrace;

	private ButtonResultHandler m_ResultHandler;

	private GameObject m_ShopWindow;

	private CharacterInfo m_CharInfo;

	/// <summary>
	/// Passed on to the gift shop that the Gifts button opens.
	/// </summary>
	private GiftBoxHandler m_GiftBoxHandler;

	static GiftsUserHandler()
	{
		DefaultScale = new Vector3(50f, 50f, 1f);
		giftsIsActive = false;
	}

	private void Start()
	{
		giftsIsActive = true;
		if (World.GetCharacter().IsActive())
		{
			GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}

	private void Update()
	{
	}

	private void AddItem(Item it, int index)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(item_template.gameObject);
		// The clone already carries the template's UIButtonMessageParam; setting its parameter
		// makes a click deliver this gift.
		UIButtonMessageParam buttonMessage = gameObject.GetComponent<UIButtonMessageParam>();
		buttonMessage.m_ObjectParametr = it;
		// Names are zero-padded, as in "003Item", so alphabetical order follows the index.
		gameObject.name = index.ToString().PadLeft(3, '0') + "Item";
		gameObject.transform.parent = m_Table.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = item_template.transform.localPosition;
		UILabel timeLabel = gameObject.transform.FindChild("LabelTime").GetComponent<UILabel>();
		UILabel descLabel = gameObject.transform.FindChild("LabelDesc").GetComponent<UILabel>();
		UISprite icon = gameObject.transform.FindChild("Texture").GetComponent<UISprite>();
		// The table is repositioned once per added row and again at the end of Init.
		m_Table.Reposition(true);
		icon.spriteName = it.displayName;
		icon.AutoPixelPerfect = true;
		icon.MakePixelPerfect();
		SkillLevelInfo info = it.BuildTooltipDefault(false, false, false);
		// The row shows when the gift was created and who sent it; the sender's name is coloured
		// and followed by a localized phrase and the item name.
		string text = ChatHandler.ConvertChatDate(it.createdAt);
		string text2 = "[feb7b5]" + it.fromUser + " [-] " + Locale.GetText(1809) + " " + info.name;
		timeLabel.text = text;
		descLabel.text = text2;
	}

	/// <summary>
	/// Shows the gift's message and details in an info dialog; the expiry date replaces "&amp;time"
	/// in a localized template whose line breaks are removed first.
	/// </summary>
	private void OnClickGiftMessage(object par)
	{
		Item item = (Item)par;
		string text = Utility.ConvertDate(item.activeTillTime);
		string text2 = Locale.GetText(1497).Replace("\n", string.Empty).Replace("&time", "[feb7b5]" + text + "[-]");
		SkillLevelInfo info = item.BuildTooltip(false, false, false, EColor.black);
		World.ShowInfoDialog(item.message, info.name, text2, item.displayName, info.description);
	}

	private void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
	}

	internal void Init(CharacterInfo _char_info, ButtonResultHandler dlg_rez, GiftBoxHandler main)
	{
		// Without a character nothing is set up, so the rows, header labels and result handler
		// stay as they were.
		if (_char_info == null)
		{
			if (World.UseDebugLog)
			{
				Debug.Log("char_info == null");
			}
			return;
		}
		m_GiftBoxHandler = main;
		m_CharInfo = _char_info;
		m_AvaBG.color = ColorManager.GetRaceColor(m_CharInfo.CurrRace);
		m_Head.TextureName = m_CharInfo.GetAppearanceName();
		m_LabelName.text = m_CharInfo.GetLocale();
		m_LabelLevel.text = Locale.GetText(624) + " [feb7b5] " + m_CharInfo.GetLevel() + " [-]";
		m_Labelrace.text = World.GetRaceName(m_CharInfo.CurrRace);
		m_ResultHandler = dlg_rez;
		// Because num is pre-incremented, the first gift gets index 3.
		int num = 2;
		List<Item> inventory = m_CharInfo.GetItemBag().GetGifts();
		// The empty label is shown only when the bag returns no gifts.
		if (inventory.Count > 0)
		{
			TransformTools.SetActiveRecursively(m_LabelEmpty.gameObject, false);
			for (int i = 0; i < inventory.Count; i++)
			{
				AddItem(inventory[i], ++num);
			}
		}
		else
		{
			TransformTools.SetActiveRecursively(m_LabelEmpty.gameObject, true);
		}
		if (m_GiftBox != null)
		{
			m_GiftBox.SendMessage("SetPlayer", m_CharInfo);
		}
		// The template is hidden after cloning so that it does not appear as an extra row.
		TransformTools.SetActiveRecursively(item_template.gameObject, false);
		m_Table.Reposition(true);
	}

	private void OnDestroy()
	{
		giftsIsActive = false;
	}

	private void OnClickDlgBtn(EButton btn)
	{
		if (btn == EButton.Gifts)
		{
			// The shop gets Merchant.ItemsById as its catalogue and no result handler or
			// parameter, so its own dialog buttons report to no handler.
			m_ShopWindow = World.LoadGuiObjectWithSnap("GUIGiftShop", PanelNames.bni(), true, true);
			GiftsShopHandler component = m_ShopWindow.GetComponent<GiftsShopHandler>();
			if (component != null)
			{
				component.Init(m_CharInfo, Merchant.ItemsById, null, null, m_GiftBoxHandler);
			}
		}
		// The handler is told about every button, including Gifts, and then this window closes.
		if (m_ResultHandler != null)
		{
			m_ResultHandler(null, btn);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	private void OnGlobalKeyClick(KeyCode key)
	{
		if (key == KeyCode.Return && m_ResultHandler != null)
		{
			// Return is reported as Yes without closing the window.
			m_ResultHandler(null, EButton.Yes);
		}
	}

	private void OnGlobalEscapeClick()
	{
		// Escape and Back both close the window without calling the result handler.
		UnityEngine.Object.Destroy(gameObject);
	}

	private void OnGlobalBackClick()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
