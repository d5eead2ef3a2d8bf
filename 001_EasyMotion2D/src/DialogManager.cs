/*
 * Keeps a static registry of open NGUI popup windows keyed by integer dialog id, builds each
 * popup's content from a fixed id table, and spawns it at a depth past every popup spawned before
 * it. A show request goes from an id through GetWndParams, which fills a WrapWndParams with
 * caption, text, sound, notice id and buttons. It then reaches
 * ShowDialogWindowNGUI(WrapWndParams), which loads the popup object, places it using GetZorder,
 * hands the parameters to its DialogHandler and stores it under its id. OnEscape and OnKeyClick
 * forward input to the entry the dictionary enumerates last and then drop it. The id dictionary,
 * the z-order list and activeDialog are shared by every caller. Entries that compare equal to
 * null, which in Unity includes destroyed objects, are pruned from both collections only while
 * GetZorder runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so one registry serves the whole process, and the type constructor below
/// runs before any member is first used, so the collections always exist by then.
/// </summary>
internal static class DialogManager
{
	/// <summary>
	/// Starts at -1. It is written only by SetActiveDialogId, which sets it to the key the registry
	/// yields last, or back to -1.
	/// </summary>
	internal static int activeDialog;

	/// <summary>
	/// Maps dialog id to its spawned popup object. An id appears at most once, because
	/// ShowDialogWindowNGUI and RegisterDialog both refuse to overwrite an existing key. A value
	/// can become a destroyed object while still listed, until GetZorder rebuilds the dictionary
	/// without it. GetZorder and the DialogListNGUI setter both replace this instance, so a
	/// reference read earlier can stop matching the registry.
	/// </summary>
	internal static Dictionary<int, GameObject> m_dialogListNGUI;

	/// <summary>
	/// Every popup handed to GetZorder, in call order, used only to find the most negative z so the
	/// next popup can be placed beyond it. RemoveAllDialogs and the unregister paths never touch
	/// it; entries leave it only when GetZorder finds them null or destroyed.
	/// </summary>
	internal static List<GameObject> m_ZOrderList;

	/// <summary>
	/// activeDialog starts at -1, the same value SetActiveDialogId leaves when it finds no other
	/// dialog.
	/// </summary>
	static DialogManager()
	{
		activeDialog = -1;
		m_dialogListNGUI = new Dictionary<int, GameObject>();
		m_ZOrderList = new List<GameObject>();
	}

	/// <summary>
	/// Returns the smallest local z among the live popups in m_ZOrderList, capped at -30, and then
	/// appends wnd so later calls take it into account. Because wnd is appended after the scan, its
	/// own current position never affects its result. Example: live popups at z -35 and -80 give
	/// -80, while an empty or fully destroyed list gives -30. As a side effect it prunes dead
	/// entries from both registries, and ShowDialogWindowNGUI relies on it being called exactly
	/// once per new popup.
	/// </summary>
	internal static float GetZorder(GameObject wnd)
	{
		// Copying the surviving entries into a fresh dictionary lets dead entries be dropped
		// without modifying the collection that is being enumerated.
		Dictionary<int, GameObject> dictionary = new Dictionary<int, GameObject>();
		World.GetCurrentScreenBase().RefreshList();
		// -30 is both the starting value and the upper bound of the result; only a live popup with
		// a lower z can pull it further down.
		float num = -30f;
		foreach (KeyValuePair<int, GameObject> item in m_dialogListNGUI)
		{
			// Unity's overloaded == treats destroyed GameObjects as null, so this also drops
			// popups destroyed elsewhere that were never unregistered.
			if (item.Value != null)
			{
				dictionary.Add(item.Key, item.Value);
			}
		}
		// Replaces the field itself, so the DialogListNGUI getter returns the pruned instance from
		// now on. Entries are only ever removed here, never added, so every key in the new
		// dictionary was already in the old one.
		m_dialogListNGUI = dictionary;
		// Walks backwards so that RemoveAt does not shift indices that have not been visited yet.
		for (int num2 = m_ZOrderList.Count - 1; num2 >= 0; num2--)
		{
			if (m_ZOrderList[num2] == null)
			{
				m_ZOrderList.RemoveAt(num2);
				continue;
			}
			Transform transform = m_ZOrderList[num2].transform;
			// Keeps the minimum z seen. Example: starting from -30, popups at -80 and then -35
			// (visited in reverse order) leave -80, and a single popup at -10 leaves -30.
			num = ((num > transform.localPosition.z) ? transform.localPosition.z : num);
		}
		// Holds the result at or below -30.
		if (num > -30f)
		{
			num = -30f;
		}
		// wnd is appended after the scan, so its position does not influence this call. An object
		// that is already in the list is added again; the duplicate only repeats the same z in
		// later scans.
		m_ZOrderList.Add(wnd);
		return num;
	}

	/// <summary>
	/// Adds go under id only when id is free, so a second registration under the same id keeps the
	/// first object. Entries added here are handled like those ShowDialogWindowNGUI adds: they take
	/// part in OnEscape, OnKeyClick, RemoveAllDialogs and the pruning in GetZorder.
	/// </summary>
	internal static void RegisterDialog(int id, GameObject go)
	{
		if (!m_dialogListNGUI.ContainsKey(id))
		{
			m_dialogListNGUI.Add(id, go);
		}
	}

	/// <summary>
	/// Removing an id that is absent does nothing. It only forgets the entry: the popup is not
	/// destroyed and stays in m_ZOrderList until it is destroyed and GetZorder prunes it.
	/// </summary>
	internal static void UnRegisterDialog(int id)
	{
		m_dialogListNGUI.Remove(id);
	}

	/// <summary>
	/// Sends an escape press to the dialog whose key the dictionary enumerates last, then drops it
	/// from the registry. With no entries nothing happens at all.
	/// </summary>
	internal static void OnEscape()
	{
		if (m_dialogListNGUI.Keys.Count > 0)
		{
			int num = -1;
			// The loop keeps overwriting num, so it ends on the final key in enumeration order,
			// and that entry is treated as the current top dialog. Example: keys enumerated as 16,
			// 27, 34 leave 34.
			foreach (KeyValuePair<int, GameObject> item in m_dialogListNGUI)
			{
				num = item.Key;
			}
			// A dialog registered under id -1 looks the same as "none found" here, so it is never
			// sent the message or removed.
			if (num != -1)
			{
				// A destroyed entry gets no message but is still removed below, so the next escape
				// goes to another dialog.
				if (m_dialogListNGUI[num] != null)
				{
					// SendMessage calls OnGlobalEscapeClick synchronously on the components of
					// that object, so the dialog is still listed while its handler runs.
					m_dialogListNGUI[num].SendMessage("OnGlobalEscapeClick");
				}
				// Key 2094 stays registered after escape. While it is still enumerated last, later
				// escapes reach it again rather than any other dialog.
				if (num != 2094)
				{
					m_dialogListNGUI.Remove(num);
				}
			}
		}
	}

	/// <summary>
	/// Picks its target the same way OnEscape does: the last enumerated key receives
	/// OnGlobalKeyClick with the pressed KeyCode as its argument. Unlike OnEscape, no key is exempt
	/// from removal, and the message is sent without first checking whether the object has been
	/// destroyed.
	/// </summary>
	internal static void OnKeyClick(KeyCode key)
	{
		if (m_dialogListNGUI.Keys.Count <= 0)
		{
			return;
		}
		int num = -1;
		foreach (KeyValuePair<int, GameObject> item in m_dialogListNGUI)
		{
			num = item.Key;
		}
		if (num != -1)
		{
			m_dialogListNGUI[num].SendMessage("OnGlobalKeyClick", key);
			// Runs after the handler returns. If the handler has already removed the entry, Remove
			// on the missing key does nothing.
			m_dialogListNGUI.Remove(num);
		}
	}

	/// <summary>
	/// Counts entries, not live objects, so a popup destroyed since the last GetZorder call still
	/// makes this true.
	/// </summary>
	internal static bool ContainsOpenedDialogs()
	{
		return m_dialogListNGUI.Count > 0;
	}

	/// <summary>
	/// A linear scan of the keys that gives the same answer as ContainsKey on the current
	/// dictionary, including for ids whose object is destroyed but not yet pruned.
	/// </summary>
	internal static bool ContainsDialog(int id)
	{
		foreach (KeyValuePair<int, GameObject> item in m_dialogListNGUI)
		{
			if (id == item.Key)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Exposes the live dictionary rather than a copy, so callers can add or remove entries
	/// directly. The setter replaces the registry outright, and the next GetZorder call replaces it
	/// again with a pruned copy.
	/// </summary>
	internal static Dictionary<int, GameObject> DialogListNGUI
	{
		get
		{
			return m_dialogListNGUI;
		}
		set
		{
			m_dialogListNGUI = value;
		}
	}

	/// <summary>
	/// Shows dialog dlg_id with no button handler. The null argument resolves to the (int,
	/// ButtonResultHandler) overload, the only one that takes two arguments.
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(int dlg_id)
	{
		return ShowDialogWindowNGUI(dlg_id, null);
	}

	/// <summary>
	/// Builds the table entry for dlg_id and substitutes placeholders in its text before showing
	/// it. Each key k in dlg_params replaces every occurrence of "&amp;k" with its value, one pair
	/// at a time in dictionary enumeration order. Example: dialog 102's text ends
	/// "\n\n&amp;reward", so {reward: "50"} makes it end "\n\n50". A key that is a prefix of a
	/// longer placeholder also matches inside it: key "count" would rewrite the start of
	/// "&amp;count_shroo".
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(int dlg_id, Dictionary<string, string> dlg_params, ButtonResultHandler ev)
	{
		WrapWndParams wndParams = GetWndParams(dlg_id, ev);
		// Substitution runs only when dlg_params is non-null; an empty dictionary leaves the text
		// unchanged.
		if (dlg_params != null)
		{
			string text = wndParams.text;
			foreach (KeyValuePair<string, string> dlg_param in dlg_params)
			{
				// Each replacement works on the result of the previous ones, so a value that
				// itself contains "&" followed by another key can be rewritten by a later pair.
				text = text.Replace("&" + dlg_param.Key, dlg_param.Value);
			}
			wndParams.text = text;
		}
		// For ids the table does not handle, the popup is still shown, carrying only the WindowId
		// and Style set by GetWndParams.
		GameObject result = null;
		if (wndParams != null)
		{
			result = ShowDialogWindowNGUI(wndParams);
		}
		return result;
	}

	/// <summary>
	/// Destroys every registered popup object and empties the registry. Unity defers Destroy to the
	/// end of the frame, so the objects still exist for the rest of the current frame. m_ZOrderList
	/// is left alone, and its entries drop out on the next GetZorder call once Unity reports them
	/// destroyed. World.RemoveLock is not called here, unlike in RemoveDialog.
	/// </summary>
	internal static void RemoveAllDialogs()
	{
		if (DialogListNGUI.Count <= 0)
		{
			return;
		}
		// Destroy does not modify the dictionary, so enumerating it while destroying is fine;
		// Clear runs only after the loop has finished.
		foreach (KeyValuePair<int, GameObject> item in DialogListNGUI)
		{
			Object.Destroy(item.Value);
		}
		DialogListNGUI.Clear();
	}

	/// <summary>
	/// Spawns the popup for wp.WindowId, or returns the one already registered under that id. A new
	/// popup is loaded from the big or the normal prefab and placed 5 units past the most negative
	/// tracked z. It is then given wp through its DialogHandler and registered. For an existing id
	/// the stored object comes back untouched and wp, including its handler and text, is ignored. A
	/// stored entry whose object was destroyed but not yet pruned is returned as it is.
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(WrapWndParams wp)
	{
		if (World.UseDebugLog)
		{
			Debug.Log(" 1 ------------------" + wp.WindowId);
		}
		// Runs on both paths, before the lookup, so even a call that returns an existing popup
		// hides the transition.
		World.SetTransitionVisible(false);
		// This lookup uses the dictionary as it is now. GetZorder inside the branch may swap in a
		// pruned copy, but that copy only has fewer keys, so the Add at the end cannot find a
		// duplicate.
		if (!DialogListNGUI.ContainsKey(wp.WindowId))
		{
			// FlagThree picks the GUIpopupBig prefab over GUIpopup, and the object is named "dlg_"
			// followed by the id, for example dlg_27. FlagOne is passed through to
			// World.LoadGuiObjectWithSnap, which decides its effect.
			GameObject gameObject = (!wp.FlagThree) ? World.LoadGuiObjectWithSnap("GUIpopup", "dlg_" + wp.WindowId, true, wp.FlagOne) : World.LoadGuiObjectWithSnap("GUIpopupBig", "dlg_" + wp.WindowId, true, wp.FlagOne);
			// Vector3 is a struct, so this is a copy: x and y keep the values from the loaded
			// object and only z is changed below.
			Vector3 localPosition = gameObject.transform.localPosition;
			// Example: with no live tracked popups GetZorder returns -30, so z becomes -35; if the
			// deepest popup is at -80, z becomes -85. The call also records this object in
			// m_ZOrderList, so the next popup lands 5 beyond it.
			float num = GetZorder(gameObject) - 5f;
			bool flag = false;
			// The character flag is read only when a character exists and GetLocale() returns a
			// non-empty string. Otherwise it stays false.
			if (World.GetCharacter() != null && World.GetCharacter().GetLocale() != string.Empty)
			{
				flag = World.GetCharacter().IsActive();
			}
			// FlagTwo (set by table entries 106 and 220) or an active character puts z at -270 or
			// beyond. Example: -35 becomes -270, while -300 stays -300.
			if ((wp.FlagTwo || flag) && num > -270f)
			{
				num = -270f;
			}
			// The modified copy has to be written back; assigning to the z of the transform's
			// localPosition directly is a compile error for a struct returned by a property.
			localPosition.z = num;
			gameObject.transform.localPosition = localPosition;
			// The prefab is expected to carry a DialogHandler. The parameters reach it here,
			// before the object is registered and returned, so callers receive a popup that
			// already holds its caption, text and buttons.
			DialogHandler component = gameObject.GetComponent<DialogHandler>();
			component.SetWndParams(wp);
			// Registered under WindowId so that later calls with the same id return this object
			// instead of spawning another.
			DialogListNGUI.Add(wp.WindowId, gameObject);
			return gameObject;
		}
		return DialogListNGUI[wp.WindowId];
	}

	/// <summary>
	/// Releases the World lock named by the id's decimal string (27 becomes "27") and recomputes
	/// activeDialog. It does not remove the registry entry; that happens through UnRegisterDialog,
	/// OnEscape, OnKeyClick, RemoveAllDialogs or the pruning in GetZorder.
	/// </summary>
	internal static void RemoveDialog(int id)
	{
		World.RemoveLock(id.ToString());
		SetActiveDialogId(id);
	}

	/// <summary>
	/// activeDialog ends as the last enumerated key, or -1 when that last key equals id or the
	/// registry is empty. Earlier keys are overwritten, so only the final iteration counts.
	/// Example: keys 16 then 27 with id 27 give -1, while keys 27 then 16 with id 27 give 16.
	/// </summary>
	private static void SetActiveDialogId(int id)
	{
		// Reset first so that an empty registry leaves -1.
		activeDialog = -1;
		if (DialogListNGUI.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<int, GameObject> item in DialogListNGUI)
		{
			activeDialog = ((item.Key != id) ? item.Key : (-1));
		}
	}

	/// <summary>
	/// Works like the three-argument overload without placeholder substitution; ev ends up on the
	/// parameters as Style.
	/// </summary>
	internal static GameObject ShowDialogWindowNGUI(int dlg_id, ButtonResultHandler ev)
	{
		WrapWndParams wndParams = GetWndParams(dlg_id, ev);
		GameObject result = null;
		if (wndParams != null)
		{
			result = ShowDialogWindowNGUI(wndParams);
		}
		return result;
	}

	/// <summary>
	/// Returns null for unknown ids. A registered popup that has been destroyed but not yet pruned
	/// is returned as well, and it compares equal to null under Unity's ==.
	/// </summary>
	internal static GameObject GetDialogWnd(int id)
	{
		if (DialogListNGUI.ContainsKey(id))
		{
			return DialogListNGUI[id];
		}
		return null;
	}

	/// <summary>
	/// Builds a fresh WrapWndParams for a dialog id from a fixed table. Each case takes Caption and
	/// text from Locale.GetText keys and picks an EDialogSound, a NoticeId string and the buttons
	/// in list order. ev is stored as Style and id as WindowId before the switch, so every result
	/// carries them. Ids with no case, and the cases 1 and 100500, return with only those two
	/// fields set. Nothing is cached, so each call reads the locale text again.
	/// </summary>
	internal static WrapWndParams GetWndParams(int id, ButtonResultHandler ev)
	{
		WrapWndParams wrapWndParams = new WrapWndParams();
		wrapWndParams.Style = ev;
		wrapWndParams.WindowId = id;
		// Switches on the decimal string of id, so each label is the id written in digits; a
		// negative id such as -5 becomes "-5" and matches nothing.
		switch (id.ToString())
		{
		// Id 1 gets no caption, text, sound, NoticeId or buttons from this table.
		case "1":
			break;
		// A single Back button; many later entries use the same one-button layout with other
		// texts.
		case "16":
			wrapWndParams.Caption = Locale.GetText(695);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(696);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Caption key 697 is shared with 21, 46, 53 and 97, and all of them except 46 also use
		// NoticeId ib_no_gol.
		case "17":
			wrapWndParams.Caption = Locale.GetText(697);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(698);
			wrapWndParams.NoticeId = "ib_no_gol";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Uses locale key 806 for both caption and text, so the two show the same string.
		case "20":
			wrapWndParams.Caption = Locale.GetText(806);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(806);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Like 17 but with text 720 and a Guard button placed ahead of Back.
		case "21":
			wrapWndParams.Caption = Locale.GetText(697);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(720);
			wrapWndParams.NoticeId = "ib_no_gol";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Guard,
				EButton.Back
			};
			break;
		// Caption 699 with NoticeId ib_no_shr and the buttons Dealer, Cave, Back recurs in 54 and
		// 72 with other text keys. Entries 47, 57 and 109 keep the caption and buttons but change
		// the NoticeId.
		case "22":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(670);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		// 25 and 26 form a pair with separate caption and text keys (674/672 against 675/673), a
		// different sound and notice, and a single Ok.
		case "25":
			wrapWndParams.Caption = Locale.GetText(674);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(672);
			wrapWndParams.NoticeId = "ib_shr_find";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "26":
			wrapWndParams.Caption = Locale.GetText(675);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(673);
			wrapWndParams.NoticeId = "ib_badluck";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// One of the Yes/No dialogs. Entries 34, 70, 91, 115, 152, 200, 201, 230, 231, 274, 50201
		// and 50401 use the same two buttons in the same order.
		case "27":
			wrapWndParams.Caption = Locale.GetText(701);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(704);
			wrapWndParams.NoticeId = "ib_gnome";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// Caption 707 is shared with 74, 75, 76 and 258, which offer Back instead of Ok.
		case "29":
			wrapWndParams.Caption = Locale.GetText(707);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(708);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Caption 688 with NoticeId ib_confirm also appears in 41, 152, 230, 231, 274, 50201 and
		// 50401. Entries 91 and 214 keep caption 688 but use other notices.
		case "34":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(709);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// Bartender appears only in this entry's button list.
		case "35":
			wrapWndParams.Caption = Locale.GetText(710);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(711);
			wrapWndParams.NoticeId = "ib_no_ene";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Bartender,
				EButton.Back
			};
			break;
		// Add_shrooms is offered only here.
		case "37":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(797);
			wrapWndParams.NoticeId = "ib_no_free_ale";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Add_shrooms,
				EButton.Back
			};
			break;
		case "40":
			wrapWndParams.Caption = Locale.GetText(714);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(715);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Shares text 717 with 152 but offers Cancel and Back rather than Yes and No.
		case "41":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(717);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Cancel,
				EButton.Back
			};
			break;
		// The Guard, Arena, Back list is the same as in 97 and 233; 53 lists the same three
		// buttons with Back in the middle.
		case "46":
			wrapWndParams.Caption = Locale.GetText(697);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(721);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Guard,
				EButton.Arena,
				EButton.Back
			};
			break;
		case "47":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(722);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		case "48":
			wrapWndParams.Caption = Locale.GetText(723);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(724);
			wrapWndParams.NoticeId = "ib_notice";
			// The Tower button is offered only when the tower's level from GetBuildingIndex differs from
			// BuildingConfig.GetMaxLevel and IsActive() is false. Otherwise only Back is shown. This case calls
			// World.GetCharacter() without a null check.
			if (World.GetCharacter().GetBuildingIndex(EBuildings.tower) != BuildingConfig.GetMaxLevel(EBuildings.tower) && !World.GetCharacter().IsActive())
			{
				// The button list is chosen at call time, so the same id can produce different
				// layouts on successive calls as the tower level or the active state changes.
				wrapWndParams.Buttons = new ArrayList
				{
					EButton.Tower,
					EButton.Back
				};
			}
			else
			{
				wrapWndParams.Buttons = new ArrayList
				{
					EButton.Back
				};
			}
			break;
		case "53":
			wrapWndParams.Caption = Locale.GetText(697);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1182);
			wrapWndParams.NoticeId = "ib_no_gol";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Guard,
				EButton.Back,
				EButton.Arena
			};
			break;
		case "54":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1184);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		// Caption key 674 is shared with 25, 73, 98 and 99; all of them except 25 also use
		// NoticeId ib_success.
		case "55":
			wrapWndParams.Caption = Locale.GetText(674);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(788);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "57":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(810);
			wrapWndParams.NoticeId = "ib_ang_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		case "59":
			wrapWndParams.Caption = Locale.GetText(809);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(860);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// EatShroom with Back. Entries 237 and 238 reuse caption 822, NoticeId cant_fight_yet and
		// EatShroom, but also fill a price into their text.
		case "64":
			wrapWndParams.Caption = Locale.GetText(822);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(823);
			wrapWndParams.NoticeId = "cant_fight_yet";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.EatShroom,
				EButton.Back
			};
			break;
		case "70":
			wrapWndParams.Caption = Locale.GetText(833);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(834);
			wrapWndParams.NoticeId = "ib_merch_good";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		case "72":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(967);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		case "73":
			wrapWndParams.Caption = Locale.GetText(674);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(727);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "74":
			wrapWndParams.Caption = Locale.GetText(707);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(852);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "75":
			wrapWndParams.Caption = Locale.GetText(707);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(840);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "76":
			wrapWndParams.Caption = Locale.GetText(707);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(841);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// ReNew appears only in this entry.
		case "80":
			wrapWndParams.Caption = Locale.GetText(907);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(862);
			wrapWndParams.NoticeId = "ib_guardian";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.ReNew,
				EButton.Back
			};
			break;
		case "87":
			wrapWndParams.Caption = Locale.GetText(1032);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1033);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Merchant with Back under NoticeId ib_no_hea is shared with 96 and 126; 237 also lists
		// Merchant.
		case "89":
			wrapWndParams.Caption = Locale.GetText(919);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(920);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Merchant,
				EButton.Back
			};
			break;
		case "91":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(926);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		case "92":
			wrapWndParams.Caption = Locale.GetText(922);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(923);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Uses the Dealer, Cave, Back list from 22 with NoticeId ib_guardian, the same notice as
		// 80.
		case "94":
			wrapWndParams.Caption = Locale.GetText(924);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(925);
			wrapWndParams.NoticeId = "ib_guardian";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		case "96":
			wrapWndParams.Caption = Locale.GetText(965);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(966);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Merchant,
				EButton.Back
			};
			break;
		case "97":
			wrapWndParams.Caption = Locale.GetText(697);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(964);
			wrapWndParams.NoticeId = "ib_no_gol";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Guard,
				EButton.Arena,
				EButton.Back
			};
			break;
		case "98":
			// 98 and 99 differ only in sound; both read caption 674 and text 968.
			wrapWndParams.Caption = Locale.GetText(674);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(968);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "99":
			wrapWndParams.Caption = Locale.GetText(674);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(968);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "101":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1163);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Back
			};
			break;
		// The literal "&reward" after two newlines is a placeholder. It stays verbatim unless the
		// caller uses the overload that takes dlg_params and supplies a "reward" key.
		case "102":
			wrapWndParams.Caption = Locale.GetText(1009);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(1011) + "\n\n&reward";
			wrapWndParams.NoticeId = "ib_stranger";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "103":
			wrapWndParams.Caption = Locale.GetText(1010);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1012);
			wrapWndParams.NoticeId = "ib_stranger";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// FlagTwo makes ShowDialogWindowNGUI place this popup at z -270 or beyond; 220 is the only
		// other entry that sets it.
		case "106":
			wrapWndParams.Caption = Locale.GetText(728);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1043);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.FlagTwo = true;
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "109":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1047);
			wrapWndParams.NoticeId = "ib_merch_bad";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Cave,
				EButton.Back
			};
			break;
		// 111 and 112 share caption 1051 and differ only in text.
		case "111":
			wrapWndParams.Caption = Locale.GetText(1051);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1049);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "112":
			wrapWndParams.Caption = Locale.GetText(1051);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1052);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "115":
			wrapWndParams.Caption = Locale.GetText(1009);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1054);
			wrapWndParams.NoticeId = "ib_stranger";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		case "116":
			wrapWndParams.Caption = Locale.GetText(1084);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1081);
			wrapWndParams.NoticeId = "enemy_got_away";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "117":
			wrapWndParams.Caption = Locale.GetText(699);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1098);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// 119, 120, 122 and 128 share caption 1050 and a single Back; 122 alone uses NoticeId
		// cant_fight_yet.
		case "119":
			wrapWndParams.Caption = Locale.GetText(1050);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1153);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "120":
			wrapWndParams.Caption = Locale.GetText(1050);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1152);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "122":
			wrapWndParams.Caption = Locale.GetText(1050);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1154);
			wrapWndParams.NoticeId = "cant_fight_yet";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// 123 and 124 are the only entries with an INFBOARD button, and 124 reuses text 1152 from
		// 120.
		case "123":
			wrapWndParams.Caption = Locale.GetText(1233);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1155);
			wrapWndParams.NoticeId = "ib_minion";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.INFBOARD,
				EButton.Ok
			};
			break;
		case "124":
			wrapWndParams.Caption = Locale.GetText(1233);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1152);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.INFBOARD,
				EButton.Ok
			};
			break;
		case "126":
			wrapWndParams.Caption = Locale.GetText(919);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1164);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Merchant,
				EButton.Back
			};
			break;
		case "128":
			wrapWndParams.Caption = Locale.GetText(1050);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1183);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "132":
			wrapWndParams.Caption = Locale.GetText(1185);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1186);
			wrapWndParams.NoticeId = "ib_gnome";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "133":
			wrapWndParams.Caption = Locale.GetText(1187);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1188);
			wrapWndParams.NoticeId = "ib_minion";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Exit is the only button here and in 207.
		case "135":
			wrapWndParams.Caption = Locale.GetText(1196);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1195);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Exit
			};
			break;
		case "136":
			wrapWndParams.Caption = Locale.GetText(728);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1472);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "137":
			wrapWndParams.Caption = Locale.GetText(1199);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1198);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// 140, 141 and 142 each pair Ok with Back, and 141 and 142 also share caption 1211.
		case "140":
			wrapWndParams.Caption = Locale.GetText(1210);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1214);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Back
			};
			break;
		case "141":
			wrapWndParams.Caption = Locale.GetText(1211);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1213);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Back
			};
			break;
		case "142":
			wrapWndParams.Caption = Locale.GetText(1211);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1212);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Back
			};
			break;
		case "143":
			wrapWndParams.Caption = Locale.GetText(1217);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1216);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "144":
			wrapWndParams.Caption = Locale.GetText(1218);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1221);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "145":
			wrapWndParams.Caption = Locale.GetText(1217);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1220);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 146 and 147 are identical entries; only WindowId tells them apart.
		case "146":
			wrapWndParams.Caption = Locale.GetText(1219);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1215);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "147":
			wrapWndParams.Caption = Locale.GetText(1219);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1215);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Treasury appears only in 148 and 149, which share caption 1243 and differ in text and
		// notice.
		case "148":
			wrapWndParams.Caption = Locale.GetText(1243);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(1244);
			wrapWndParams.NoticeId = "ib_minion";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Treasury,
				EButton.Back
			};
			break;
		case "149":
			wrapWndParams.Caption = Locale.GetText(1243);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(1670);
			wrapWndParams.NoticeId = "ib_gnome";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Treasury,
				EButton.Back
			};
			break;
		case "152":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(717);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// The first entry with caption 1692, which recurs across most entries from 206 through
		// 273.
		case "154":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1476);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Rate and Dismiss are used only in this entry.
		case "161":
			wrapWndParams.Caption = Locale.GetText(1463);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1464);
			wrapWndParams.NoticeId = "ib_stars";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Rate,
				EButton.Dismiss
			};
			break;
		case "162":
			wrapWndParams.Caption = Locale.GetText(1515);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1514);
			wrapWndParams.NoticeId = "ib_ale";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Reuses text 1221 from 144, under caption 1217 from 143 and 145.
		case "188":
			wrapWndParams.Caption = Locale.GetText(1217);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1221);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// When locale keys 1264 or 1639 come back empty, hard-coded fallbacks are used instead,
		// chosen by the device language after LanguageHandler maps it; only the Russian mapping
		// selects the second string.
		case "200":
		{
			// The mapped value is cast back to SystemLanguage only so it can be compared with
			// Russian.
			SystemLanguage systemLanguage2 = (SystemLanguage)LanguageHandler.MapLanguageToLocale(Application.systemLanguage);
			string text2 = Locale.GetText(1264);
			// The fallback applies only to an exact empty string; a null returned by GetText would
			// pass through unchanged.
			if (text2 == string.Empty)
			{
				text2 = ((systemLanguage2 != SystemLanguage.Russian) ? "Confirm" : "Подтверди");
			}
			string text3 = Locale.GetText(1639);
			if (text3 == string.Empty)
			{
				text3 = ((systemLanguage2 != SystemLanguage.Russian) ? "Your device locale is not Chinese. Are you sure you want to play on Chinese server? If you're not located in China, the connection speed might be really slow!" : "Локаль твоего устройства не китайская. Ты уверен, что хочешь играть на китайском сервере? Если ты находишься не в Китае, соединение может быть очень медленным!");
			}
			wrapWndParams.Caption = text2;
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = text3;
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		}
		// Same structure as 200, sharing caption key 1264, with text key 1640 and its own fallback
		// strings.
		case "201":
		{
			SystemLanguage systemLanguage = (SystemLanguage)LanguageHandler.MapLanguageToLocale(Application.systemLanguage);
			string text = Locale.GetText(1264);
			if (text == string.Empty)
			{
				text = ((systemLanguage != SystemLanguage.Russian) ? "确认" : "确认");
			}
			string text4 = Locale.GetText(1640);
			if (text4 == string.Empty)
			{
				text4 = ((systemLanguage != SystemLanguage.Russian) ? "你的设备现选择的是国内服务器，你确认不想连接中国服务器吗？ 如果你在中国境内选择其他境外服务器会导致连接速度减慢" : "你的设备现选择的是国内服务器，你确认不想连接中国服务器吗？ 如果你在中国境内选择其他境外服务器会导致连接速度减慢");
			}
			wrapWndParams.Caption = text;
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = text4;
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		}
		case "202":
			wrapWndParams.Caption = Locale.GetText(1622);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1644);
			wrapWndParams.NoticeId = "ib_gnome";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 203, 204 and 205 share caption 1655, NoticeId ib_cauldron and a single Ok, and differ
		// only in text; 212 reuses caption 1655 with another sound and notice.
		case "203":
			wrapWndParams.Caption = Locale.GetText(1655);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1652);
			wrapWndParams.NoticeId = "ib_cauldron";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "204":
			wrapWndParams.Caption = Locale.GetText(1655);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1653);
			wrapWndParams.NoticeId = "ib_cauldron";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "205":
			wrapWndParams.Caption = Locale.GetText(1655);
			wrapWndParams.sound = EDialogSound.ui_positive;
			wrapWndParams.text = Locale.GetText(1654);
			wrapWndParams.NoticeId = "ib_cauldron";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "206":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1675);
			wrapWndParams.NoticeId = "ib_merch_bad";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "207":
			wrapWndParams.Caption = Locale.GetText(728);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1707);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Exit
			};
			break;
		// 208, 209 and 210 differ only in text.
		case "208":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1744);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "209":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1748);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "210":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1749);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Dealer with Back, as in 101 and 270.
		case "211":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1750);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Back
			};
			break;
		case "212":
			wrapWndParams.Caption = Locale.GetText(1655);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(1751);
			wrapWndParams.NoticeId = "ib_success";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "213":
			wrapWndParams.Caption = Locale.GetText(1009);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1752);
			wrapWndParams.NoticeId = "ib_stranger";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// Ok comes before Cancel, the same order as in 235, 255 and 256, whereas 234 puts
		// ConsumeAnyway before Cancel.
		case "214":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1757);
			wrapWndParams.NoticeId = "ib_minion";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Cancel
			};
			break;
		case "215":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1810);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// 215, 216 and 217 differ only in text.
		case "216":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1812);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "217":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1811);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Caption 1238 covers 218 through 223 as well as 239 and 240.
		case "218":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1832);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "219":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1834);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// The only entry besides 106 that sets FlagTwo. It is set before text here, which makes no
		// difference because the fields are independent.
		case "220":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.FlagTwo = true;
			wrapWndParams.text = Locale.GetText(1833);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "221":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1842);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 222 and 223 share text 1843 and differ only in NoticeId.
		case "222":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1843);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "223":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1843);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 224, 225 and 226 differ only in text, and 229 follows the same pattern with text 1909.
		case "224":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1884);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "225":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1885);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "226":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1883);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "227":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1910);
			wrapWndParams.NoticeId = "ib_no_gol";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "228":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1911);
			wrapWndParams.NoticeId = "ib_no_shr";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "229":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1909);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "230":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1914);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		case "231":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1915);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// Tavern appears here and in 236, while Mixing_Pot is used only in 236.
		case "232":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1919);
			wrapWndParams.NoticeId = "ib_fairgirl";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Tavern,
				EButton.Dealer,
				EButton.Back
			};
			break;
		case "233":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1924);
			wrapWndParams.NoticeId = "ib_fairgirl";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Guard,
				EButton.Arena,
				EButton.Back
			};
			break;
		// ConsumeAnyway is used only here. Caption 1264, the key that 200 and 201 fall back from,
		// is also read by 241, 255 through 257 and 262, and none of them has a fallback.
		case "234":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1936);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.ConsumeAnyway,
				EButton.Cancel
			};
			break;
		case "235":
			wrapWndParams.Caption = Locale.GetText(1926);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1927);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Cancel
			};
			break;
		case "236":
			wrapWndParams.Caption = Locale.GetText(1928);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1929);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Tavern,
				EButton.Mixing_Pot,
				EButton.Back
			};
			break;
		// Fills a price into text 1938 at call time: element [1] of the registry's
		// restore_fights_price cost replaces &count_shroo. Example: a cost of {2, 5} turns
		// &count_shroo into 5. When the registry returns null the placeholder becomes an empty
		// string, and any other type fails the explicit cast. cost must hold at least two
		// elements.
		case "237":
		{
			wrapWndParams.Caption = Locale.GetText(822);
			wrapWndParams.sound = EDialogSound.ui_negative;
			RestoreFightsPrice fightsPrice2 = (RestoreFightsPrice)PriceRegistry.GetPrice(GameConfigKey.restore_fights_price);
			string text5 = string.Empty;
			if (fightsPrice2 != null)
			{
				text5 = fightsPrice2.cost[1].ToString();
			}
			// This Replace runs before the dlg_params overload does its substitution, so a
			// caller-supplied count_shroo key finds nothing left to replace.
			wrapWndParams.text = Locale.GetText(1938).Replace("&count_shroo", text5);
			wrapWndParams.NoticeId = "cant_fight_yet";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.EatShroom,
				EButton.Merchant,
				EButton.Ok
			};
			break;
		}
		// The same price lookup as 237, with text 1939 and without the Merchant button.
		case "238":
		{
			wrapWndParams.Caption = Locale.GetText(822);
			wrapWndParams.sound = EDialogSound.ui_negative;
			RestoreFightsPrice fightsPrice = (RestoreFightsPrice)PriceRegistry.GetPrice(GameConfigKey.restore_fights_price);
			string text6 = string.Empty;
			if (fightsPrice != null)
			{
				text6 = fightsPrice.cost[1].ToString();
			}
			wrapWndParams.text = Locale.GetText(1939).Replace("&count_shroo", text6);
			wrapWndParams.NoticeId = "cant_fight_yet";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.EatShroom,
				EButton.Ok
			};
			break;
		}
		case "239":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1941);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "240":
			wrapWndParams.Caption = Locale.GetText(1238);
			wrapWndParams.sound = EDialogSound.ui_negative;
			wrapWndParams.text = Locale.GetText(1950);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "241":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1951);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Back
			};
			break;
		case "242":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1963);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "243":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1971);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "244":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1976);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "245":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(1977);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "246":
			wrapWndParams.Caption = Locale.GetText(1219);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(1984);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// FightDragon is used only in this entry.
		case "247":
			wrapWndParams.Caption = Locale.GetText(1991);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(1992);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.FightDragon,
				EButton.Back
			};
			break;
		case "248":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(1994);
			wrapWndParams.NoticeId = "ib_alch_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "249":
			wrapWndParams.Caption = Locale.GetText(2049);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2048);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "250":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2071);
			wrapWndParams.NoticeId = "ib_no_hea";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "251":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2082);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "252":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2097);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "253":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2108);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 253 and 254 share text 2108, sound and notice, and differ only in caption.
		case "254":
			wrapWndParams.Caption = Locale.GetText(1624);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2108);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		// 255 and 256 are identical, and 257 keeps their caption, sound, text and notice but drops
		// Cancel.
		case "255":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(2147);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Cancel
			};
			break;
		case "256":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(2147);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Cancel
			};
			break;
		case "257":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(2147);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "258":
			wrapWndParams.Caption = Locale.GetText(707);
			wrapWndParams.sound = EDialogSound.ui_message;
			wrapWndParams.text = Locale.GetText(2163);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		case "259":
			wrapWndParams.Caption = Locale.GetText(1219);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(2180);
			wrapWndParams.NoticeId = "ib_oracle";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "260":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2187);
			wrapWndParams.NoticeId = "ib_ang_dealer";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "261":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2198);
			wrapWndParams.NoticeId = "ib_elder";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "262":
			wrapWndParams.Caption = Locale.GetText(1264);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2204);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok,
				EButton.Back
			};
			break;
		// 263 through 268 share caption 1692, sound ui_neudacha, NoticeId ib_notice and a single
		// Ok, and differ only in text. 265 reuses text 1472 from 136, and 266 and 267 are
		// identical.
		case "263":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2210);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "264":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2231);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "265":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(1472);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "266":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2235);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "267":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2235);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "268":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2243);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "269":
			wrapWndParams.Caption = Locale.GetText(1218);
			wrapWndParams.sound = EDialogSound.ui_uspeh;
			wrapWndParams.text = Locale.GetText(2241);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Ok
			};
			break;
		case "270":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_neudacha;
			wrapWndParams.text = Locale.GetText(2294);
			wrapWndParams.NoticeId = "ib_merch_bad";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Dealer,
				EButton.Back
			};
			break;
		// Back is listed before Attack, and Attack appears only in this entry.
		case "271":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2295);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back,
				EButton.Attack
			};
			break;
		case "272":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2293);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back
			};
			break;
		// Statistics is offered only here.
		case "273":
			wrapWndParams.Caption = Locale.GetText(1692);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2298);
			wrapWndParams.NoticeId = "ib_notice";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Back,
				EButton.Statistics
			};
			break;
		case "274":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(2306);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// 50201 and 50401 use their own id as the text key and otherwise match confirmation entry
		// 274.
		case "50201":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(50201);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		case "50401":
			wrapWndParams.Caption = Locale.GetText(688);
			wrapWndParams.sound = EDialogSound.ui_pop_up;
			wrapWndParams.text = Locale.GetText(50401);
			wrapWndParams.NoticeId = "ib_confirm";
			wrapWndParams.Buttons = new ArrayList
			{
				EButton.Yes,
				EButton.No
			};
			break;
		// Like id 1, this id has a case label but gets only WindowId and Style.
		case "100500":
			break;
		}
		// Returned even when no case matched, so this method never returns null.
		return wrapWndParams;
	}
}
