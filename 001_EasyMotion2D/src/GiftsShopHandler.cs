/*
 * Builds a gift catalogue in an NGUI table. Init clones a hidden row template once per gift and
 * fills in its icon, cost, duration and level text. A click on a row is sent back to OnAddClick
 * with that Item. OnAddClick either shows a level-requirement dialog or opens a buy window, and
 * which GiftBuyHandler.Init overload it calls depends on which Init overload configured this shop.
 * Dialog buttons, the Return key and the back action report to the stored ButtonResultHandler with
 * the stored parameter object. Only a dialog button also destroys the shop, and destroying it also
 * closes the open buy window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftsShopHandler : MonoBehaviour
{
	internal static Vector3 DefaultScale;

	[SerializeField]
	private UITable m_Table;

	[SerializeField]
	private Transform item_template;

	/// <summary>
	/// Callback that receives m_Params unchanged together with the button that was chosen.
	/// </summary>
	private ButtonResultHandler m_ResultHandler;

	private object m_Params;

	/// <summary>
	/// Set only by the CharacterInfo overload of Init; while it stays null, OnAddClick uses
	/// m_UserId and the close callback instead.
	/// </summary>
	private CharacterInfo m_User;

	private int m_UserId;

	/// <summary>
	/// Buy window opened by OnAddClick, kept so that OnDestroy can remove it together with the
	/// shop.
	/// </summary>
	private GameObject m_BuyWindow;

	private GiftBoxHandler m_GiftBox;

	private Transform m_Parent;

	static GiftsShopHandler()
	{
		DefaultScale = new Vector3(50f, 50f, 1f);
	}

	private void Start()
	{
		if (World.GetCharacter().IsActive())
		{
			GetComponent<UIDisableObject>().SendMessage("DisableElements", true);
		}
	}

	private void Update()
	{
	}

	private Color GetBackgroundColor(Item it)
	{
		// Only items whose itemType equals QualityRating.bad get a tinted, partly transparent
		// background; every other item gets a fully transparent one.
		if (it.itemType != 0 && it.itemType == QualityRating.bad)
		{
			return new Color(1f, 0.165f, 0.21f, 0.26f);
		}
		return new Color(0f, 0f, 0f, 0f);
	}

	private void AddItem(Item it, int index)
	{
		// Each row is a clone of the template, parented to the table with unit local scale.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(item_template.gameObject);
		// The index is zero-padded to three digits, so index 3 gives "003Item", and names sort
		// alphabetically in index order up to 999.
		gameObject.name = index.ToString().PadLeft(3, '0') + "Item";
		gameObject.transform.parent = m_Table.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = item_template.transform.localPosition;
		UILabel descLabel = gameObject.transform.FindChild("LabelDesc").GetComponent<UILabel>();
		UILabel costLabel = gameObject.transform.FindChild("LabelCost").GetComponent<UILabel>();
		UISprite icon = gameObject.transform.FindChild("Texture").GetComponent<UISprite>();
		UISlicedSprite colorBg = gameObject.transform.FindChild("ColorBg").GetComponent<UISlicedSprite>();
		colorBg.color = GetBackgroundColor(it);
		icon.AutoPixelPerfect = true;
		icon.spriteName = it.displayName;
		icon.MakePixelPerfect();
		// The table is repositioned after every row and also flagged to reposition again.
		m_Table.Reposition();
		m_Table.repositionNow = true;
		SkillLevelInfo info = it.BuildTooltipDefault(true, false, false);
		// Cost, duration and required level share one label, separated by runs of spaces; the
		// level replaces "&lvl" in the localized template and is wrapped in a colour tag.
		costLabel.text = info.cost + "          " + FormatDuration(it.activeHours) + "          " + Locale.GetText(1821).Replace("&lvl", "[feb7b5]" + it.requiredLevel + "[-]");
		descLabel.text = "[feb7b5]" + info.name + "[-]\n\n" + info.description;
		// The added UIButtonMessageParam makes a click on the row call OnAddClick on this object
		// with the row's Item.
		UIButtonMessageParam buttonMessage = gameObject.AddComponent<UIButtonMessageParam>();
		buttonMessage.m_Function = "OnAddClick";
		buttonMessage.m_ObjectParametr = it;
		buttonMessage.m_Receiver = transform;
	}

	/// <summary>
	/// Splits hours into whole days and leftover hours and picks a localized template to match. For
	/// example, 5 gives hours only (5), 50 gives days and hours (2 and 2), and 48 gives days only
	/// (2); 0 also takes the days-only branch and shows 0.
	/// </summary>
	private string FormatDuration(int time)
	{
		int num = time / 24;
		int num2 = time % 24;
		string empty = string.Empty;
		if (num == 0 && num2 != 0)
		{
			empty = Locale.GetText(1823).Replace("&time", "[feb7b5]" + num2 + "[-]");
		}
		else if (num != 0 && num2 != 0)
		{
			empty = Locale.GetText(1824).Replace("&time", "[feb7b5]" + num2 + "[-]").Replace("&day", "[feb7b5]" + num + "[-]");
		}
		else
		{
			empty = Locale.GetText(1822).Replace("&time", "[feb7b5]" + num + "[-]");
		}
		return empty;
	}

	private void AddChild(Transform parent, Transform child)
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = parent.localPosition;
	}

	/// <summary>
	/// Configures the shop for a known CharacterInfo and remembers the GiftBoxHandler that a later
	/// buy window will receive.
	/// </summary>
	internal void Init(CharacterInfo _user, Dictionary<string, Item> gifts, ButtonResultHandler dlg_rez, object parametrs, GiftBoxHandler main)
	{
		m_GiftBox = main;
		m_User = _user;
		m_Params = parametrs;
		m_ResultHandler = dlg_rez;
		// Because num is pre-incremented, the first row gets index 3; an empty dictionary adds no
		// rows.
		int num = 2;
		if (gifts.Count > 0)
		{
			foreach (KeyValuePair<string, Item> current in gifts)
			{
				AddItem(current.Value, ++num);
			}
		}
		// The template is hidden only after all clones have been made from it, so the clones are
		// copied while it is still in its original state.
		TransformTools.SetActiveRecursively(item_template.gameObject, false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

	/// <summary>
	/// Configures the shop for a bare user id; m_User stays null, so OnAddClick passes the id as
	/// text and the OnBuyClosed callback to the buy window.
	/// </summary>
	internal void Init(int _userId, Dictionary<string, Item> gifts, ButtonResultHandler dlg_rez, object parametrs, Transform main)
	{
		m_Parent = main;
		m_UserId = _userId;
		m_Params = parametrs;
		m_ResultHandler = dlg_rez;
		int num = 2;
		if (gifts.Count > 0)
		{
			foreach (KeyValuePair<string, Item> current in gifts)
			{
				AddItem(current.Value, ++num);
			}
		}
		TransformTools.SetActiveRecursively(item_template.gameObject, false);
		m_Table.repositionNow = true;
		m_Table.Reposition();
	}

	private void OnDestroy()
	{
		// Unity's null check also treats an already destroyed window as null, so it is not
		// destroyed twice.
		if (m_BuyWindow != null)
		{
			UnityEngine.Object.Destroy(m_BuyWindow);
		}
	}

	private void OnAddClick(object param)
	{
		Item it = (Item)param;
		// If the user's level is too low for the item, a dialog shows the required level and no
		// buy window opens.
		if (it.GetEquipState() == EEquipState.req_level)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("lvl", "[feb7b5]" + it.requiredLevel + "[-]");
			DialogManager.ShowDialogWindowNGUI(219, dictionary, null);
			return;
		}
		m_BuyWindow = World.LoadGuiObjectWithSnap("GUIGiftBuy", PanelNames.bkl(), true, true);
		GiftBuyHandler component = m_BuyWindow.GetComponent<GiftBuyHandler>();
		if (component != null)
		{
			// m_User decides the path: the id path hands over OnBuyClosed so that closing the buy
			// window destroys this shop, while the CharacterInfo path passes the gift box handler.
			if (m_User == null)
			{
				component.Init(it, m_UserId.ToString(), transform, OnBuyClosed);
			}
			else
			{
				component.Init(it, m_User.m_UserID, m_GiftBox);
			}
		}
	}

	private void OnBuyClosed(object sender, EventArgs e)
	{
		// Unity's overloaded equality makes this false once the component has been destroyed, so a
		// late callback does nothing.
		if (this != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	private void OnClickDlgBtn(EButton btn)
	{
		if (m_ResultHandler != null)
		{
			m_ResultHandler(m_Params, btn);
		}
		// Every dialog button closes the shop after the handler, if one is set, has been told
		// which button was pressed.
		UnityEngine.Object.Destroy(gameObject);
	}

	private void OnGlobalKeyClick(KeyCode key)
	{
		// Return is reported as Yes, but the shop stays open.
		if (key == KeyCode.Return && m_ResultHandler != null)
		{
			m_ResultHandler(m_Params, EButton.Yes);
		}
	}

	private void OnGlobalBackClick()
	{
		// Back is reported to the handler; the shop itself stays open.
		if (m_ResultHandler != null)
		{
			m_ResultHandler(m_Params, EButton.Back);
		}
	}
}
