/*
 * Drives a tabbed chat screen in Unity: window 0 holds the player's own messages, window 1 public
 * chat, window 2 support feedback, and window 3 is handed to a GuildChatHandler. Each load or send
 * queues a packet with ServerHandler.QueuePacket and names a callback. The callback parses the
 * reply dictionary and turns each entry into a row cloned from a template, then adds it to the
 * matching table. Start must run before any row is created, because it prepares the templates and
 * the draggable-panel lookup. m_MessagesCache stops the same message from being added twice, and
 * Update polls for a refresh when the static needsRefresh flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Rows are created from server replies by the LoadMessages overloads and removed again by
/// ClearMessages and LoadMessagesPage.
/// </summary>
public class ChatHandler : BaseScreenHandler
{
	public UIButton m_BtnClear;

	// Messages and chat windows
	public Transform[] Windows;
	/// <summary>
	/// Index 1 is the template for chat rows and index 2 is the empty-chat placeholder; Start takes
	/// both out of their tables.
	/// </summary>
	public Transform[] FirstMessage;
	/// <summary>
	/// Indexed by window id; each table's parent carries the UIDraggablePanel that rows in that
	/// window are bound to.
	/// </summary>
	public Transform[] TablesMessages;

	// Tabs
	public UITabButton[] TabsButtons;
	/// <summary>
	/// Awake swaps this set in as TabsButtons when the character belongs to a guild and destroys
	/// the other set.
	/// </summary>
	public UITabButton[] TabsButtonsGuild;
	public Transform GiftBlank;
	private Transform m_EmptyChat;
	/// <summary>
	/// Filled in Start for windows 0 to 2 only, so CreateMessage and CreateGift index it by wndId
	/// within that range.
	/// </summary>
	private UIDraggablePanel[] m_DraggablePanels = new UIDraggablePanel[3];

	// pages for all messages window
	private int m_AllMsgsPage = 1;

	/// <summary>
	/// NumberOfSteps holds the total page count from the server's total_pages, and the current step
	/// is the zero-based page.
	/// </summary>
	public UISlider sliderMessages;
	/// <summary>
	/// Static, so the last chosen tab survives a rebuild of the screen and Start reopens it.
	/// </summary>
	public static int currWndID = 1;

	// Chat timers
	private int m_LastRequestedMessageId = -1;
	private DateTime lastChatFetch;
	/// <summary>
	/// Time of the last processed reply; Update only refreshes once more than 6000 ms have passed
	/// since it.
	/// </summary>
	private DateTime currentUpdate;
	
	/// <summary>
	/// Default sender and recipient name when a message's extra block has no names; OnMessageClick
	/// treats it as no name.
	/// </summary>
	private string SystemChatName = "R.I.P.";
	
	// Chat labels
	public UIBaseInput chatInputLabel;
    public UIBaseInput feedInputLabel;
	public UILabel pageInfoLabel;
    public UILabel emptyFeedBackText;
	public UIPanel panelMessages;
	public UIScrollBar ChatScrollBar;

    /// <summary>
    /// Keys have the form window_paddedId; for example window 1 and message 42 give "1_0000000042",
    /// which is also the row's GameObject name.
    /// </summary>
    private List<string> m_MessagesCache = new List<string>();

	/// <summary>
	/// Compared with sender and recipient ids to colour the local player's name differently.
	/// </summary>
	private int m_UserId;
	#region PlayerPrefs
    /// <summary>
    /// Reads default to 1, and writes are clamped to 0 or 1 and saved at once.
    /// </summary>
    private int LanguageFilterIsActive
    {
	get { return PlayerPrefs.GetInt("LanguageFilterIsActive", 1); }
        set
        {
            PlayerPrefs.SetInt("LanguageFilterIsActive", Mathf.Clamp(value, 0, 1));
            PlayerPrefs.Save();
        }
    }
	#endregion

	/// <summary>
	/// Runs before Start, so TabsButtons already points at the set that survived when SetWindow
	/// selects a tab.
	/// </summary>
	private void Awake()
	{
		if (World.GetCharacter().GuildId != 0)
		{
			DestroyTabs(TabsButtons);
			TabsButtons = TabsButtonsGuild;
		}
		else
		{
			DestroyTabs(TabsButtonsGuild);
		}

		if (!PlayerPrefs.HasKey("IReadChatRules"))
		{
			// Shown on every Awake until the player presses Agree, because only OnNoobPopup stores
			// the IReadChatRules key.
			DialogManager.ShowDialogWindowNGUI(new WrapWndParams(2094)
			{
				WindowId = 2094,
				sound = EDialogSound.ui_pop_up,
				NoticeId = "ib_elder",
				Caption = Locale.GetText(2096),
                text = Locale.GetText(2094),
				Buttons = new ArrayList { EButton.Agree },
				TextPivot = ETextPivot.left,
				Style = OnNoobPopup
			});
		}
	}

	/// <summary>
	/// Stores and saves the flag only for Agree and returns true; any other button returns false
	/// and stores nothing.
	/// </summary>
	static bool OnNoobPopup(object sender, EButton btn)
	{
		if (btn == EButton.Agree)
		{
			PlayerPrefs.SetInt("IReadChatRules", 1);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	private void DestroyTabs(UITabButton[] arr)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			Destroy(arr[i].gameObject);
		}
	}

	/// <summary>
	/// The order matters. The templates are detached, trimmed and hidden before the first load,
	/// because CreateMessage clones them and hidden templates are not shown as rows.
	/// </summary>
	protected override void Start()
	{
		ChatIgnoreListHandler.RequestIgnoreList();
		base.Start();

		m_UserId = World.GetCharacter().m_UserID_int;
		currentUpdate = DateTime.Now;

		sliderMessages.NumberOfSteps = 1;

		for (int i = 0; i < 3; i++ )
		{
			m_DraggablePanels[i] = TablesMessages[i].parent.GetComponent<UIDraggablePanel>();
		}

		m_MessageBlank = FirstMessage[1];
		// Moving the template under this transform takes it out of the table, so table searches
		// for rows no longer reach it.
		m_MessageBlank.parent = this.transform;
		// Cloned before the moderator sprite is handled; window 1 rows use m_MessageBlank and rows
		// in every other window use this copy.
		m_MyMessageBlank = (Transform)GameObject.Instantiate(m_MessageBlank);
		
		// Non-moderators lose the moderator sprite on both templates; moderators keep it only on
		// window 1's template, whose label is narrowed to 660.
		if (!World.GetCharacter().IsModerator)
		{
			// remove label
			Transform lbl1 = m_MessageBlank.FindChild("SpriteModer");
			Destroy(lbl1.gameObject);
			Transform lbl2 = m_MyMessageBlank.FindChild("SpriteModer");
			Destroy(lbl2.gameObject);
		}
		else
		{
			Transform lbl1 = m_MyMessageBlank.FindChild("SpriteModer");
			Destroy(lbl1.gameObject);

			m_MessageBlank.GetComponentInChildren<UILabel>().lineWidth = 660;
		}

		TransformTools.SetActiveRecursively(m_MyMessageBlank.gameObject, false);
		TransformTools.SetActiveRecursively(FirstMessage[1].gameObject, false);

		m_EmptyChat = FirstMessage[2];
		m_EmptyChat.parent = this.transform;
		TransformTools.SetActiveRecursively(FirstMessage[2].gameObject, false);

		GiftBlank.transform.parent = this.transform;
		TransformTools.SetActiveRecursively(GiftBlank.gameObject, false);

		Windows[0].GetComponentInChildren<UISlider>().sliderValue = 0;

		chatInputLabel.SetDefaultText(Locale.GetText(1076));
		feedInputLabel.SetDefaultText(Locale.GetText(1076));

		// The flag set to true stops OnChatClick from sending its own refresh, because
		// LoadCurrentMessages sends the initial request just after.
		SetWindow(currWndID, true);
		ResetScrollPosition(currWndID);
		LoadCurrentMessages();
		Windows[currWndID].GetComponentInChildren<UIDraggablePanel>().SendMessage("Scroll", 0.0f);
		// Shows 1/1 until the reply's total_pages arrives and LoadMessages updates the label.
		UpdatePageInfo(1, 1);
	}

	public void SetWindow(int id)
	{
		SetWindow(id, false);
	}

	/// <summary>
	/// Ids 0 to 3 open their tab; any other id only changes currWndID. A tab is highlighted only
	/// when more than two tab buttons exist.
	/// </summary>
	public void SetWindow(int id, bool forse)
	{
		currWndID = id;
		if (TabsButtons != null && TabsButtons.Length > 2)
		{
			TabsButtons[id].SetSelected();
		}

		switch (id)
		{
			case 0:
				OnMessagesClick();
				break;
			case 1:
				OnChatClick(forse);
				break;
			case 2:
				OnFeedbackClick();
				break;
			case 3:
				OnGuildChatClick();
				break;
		}
	}

	private void ResetScrollPosition(int id)
	{
		Windows[id].GetComponentInChildren<UIScrollBar>().scrollValue = 0;
	}

	private void OnMessagesClick()
	{
		changeWindow(0);
		TransformTools.SetActiveRecursively(sliderMessages.thumbTooltip.gameObject, false);
		LoadAllMessages();
	}

	/// <summary>
	/// When forse is false the chat is refetched. Hooking the scroll bar to OnChatScrollEnd lets
	/// reaching its end request older messages.
	/// </summary>
	private void OnChatClick(bool forse)
	{
		changeWindow(1);

        if ( !forse )
            RefreshChatMessages();

		ChatScrollBar.eventReciever = this.transform;
		ChatScrollBar.functionName = "OnChatScrollEnd";
	}

    /// <summary>
    /// Same steps as OnChatClick(false), taking a GameObject argument instead.
    /// </summary>
    private void OnChatClick(GameObject sender)
    {
        changeWindow(1);
        RefreshChatMessages();

        ChatScrollBar.eventReciever = this.transform;
        ChatScrollBar.functionName = "OnChatScrollEnd";
    }

	private void OnFeedbackClick()
	{
		changeWindow(2);
        LoadSupportMessages();
	}

	private void OnGuildChatClick()
	{
		changeWindow(3);

		// refresh guild window
		Windows[3].gameObject.SendMessage("RefreshMessagesAndMembers", SendMessageOptions.DontRequireReceiver);
		// The guild window refreshes itself; this handler loads nothing for window 3.
		Windows[3].gameObject.GetComponentInChildren<GuildChatHandler>().RefreshedMessage();
	}

	/// <summary>
	/// Sets currWndID as well, so callers that skip SetWindow still leave CreateMessage and
	/// LoadMessages with the right active window.
	/// </summary>
	private void changeWindow(int id)
	{
		currWndID = id;
		NGUITools.SetActiveTransform(Windows, id);
		ResetScrollPosition(id);
	}

	/// <summary>
	/// Returns early if the key is already cached. Otherwise it clones a template, fills in the
	/// label and binds the row to its window's table and drag panel. The row is hidden if its
	/// window is not active, and the table is told to reposition.
	/// </summary>
	public void CreateMessage(int wndId, int mId, int idFrom, string nameFrom, int idTo, string nameTo, string date, string message,
		bool isBanMessage, int banDuration, bool mf, bool mt)
	{
		string key = wndId.ToString() + "_" + mId.ToString().PadLeft(10, '0');
		if (m_MessagesCache.Contains(key))
		{
			return;
		}
		message = ReplaceTextSmileys(message);

		if (isBanMessage)
		{
			// Ban notices replace the body with a localized template; banDuration is in seconds
			// and integer-divided into hours, so 5400 shows as 1.
			message = Locale.GetText(2216).Replace("&name", ColorManager.GetColorNGUI(EColor.playerName) + nameTo + "[-]");
			message = message.Replace("&modername", "[i:i_s_mod] " + ColorManager.GetColorNGUI(EColor.playerName) + nameFrom + "[-]");
			message = message.Replace("&value", ColorManager.GetColorNGUI(EColor.level) + banDuration / 3600 + "[-]");
		}

		// Chat (window 1) uses the template that may keep the moderator sprite; other windows use
		// the copy.
		GameObject row = (GameObject)GameObject.Instantiate(wndId == 1 ? m_MessageBlank.gameObject : m_MyMessageBlank.gameObject);
		TransformTools.SetActiveRecursively(row, true);
		row.GetComponent<UIDragPanelContents>().draggablePanel = this.m_DraggablePanels[wndId];
		row.name = key;
		// Cached before the label is built, so a repeat of the same id from a later reply is
		// skipped.
		m_MessagesCache.Add(key);

		#region Label
		UILabel lbl = row.GetComponentInChildren<UILabel>();
		row.transform.parent = TablesMessages[wndId];
		row.transform.localPosition = Vector3.zero;
		row.transform.localScale = Vector3.one;
		lbl.LocaleID = 0;

		string fromColor = "[ff7070]";
		string toColor = "[80e373]";
		// Recipient id 0 drops the recipient name, so the ">>" part is left out.
		if (idTo == 0)
		{
			nameTo = string.Empty;
		}

		// For example, "Ann" writing to the local player gives ">> " plus fromColor plus "Ann[-]
		// ", with the moderator icon added first when mt is set.
		string toString = string.IsNullOrEmpty(nameTo.Trim()) ? string.Empty : (">> " + (m_UserId == idTo ? fromColor : toColor) + (mt ? "[i:i_s_mod] " : string.Empty) + nameTo + "[-] ");

		lbl.text = isBanMessage ? (date + " " + message) : (date + " " + (m_UserId == idFrom ? (fromColor) : toColor) + (mf ? "[i:i_s_mod] " : string.Empty) + nameFrom + "[-] " + toString + message);
		// Callback for recalculating the table after a label resize
		lbl.functionNameOnRecalc = "OnRecalck" + wndId.ToString();
		lbl.eventReciever = this.transform;

		// Moderators get a wider 690 label and no sprite on their own messages and on ban notices.
		if ((isBanMessage && World.GetCharacter().IsModerator) || (World.GetCharacter().IsModerator && m_UserId == idFrom))
		{
			Transform lbl1 = row.transform.FindChild("SpriteModer");
			if (lbl1 != null)
			{
				Destroy(lbl1.gameObject);
			}
			lbl.lineWidth = 690;
		}
		#endregion

		#region UI
		ChatMessage cm = row.AddComponent<ChatMessage>();
		cm.idFrom = idFrom;
		cm.nameFrom = nameFrom;
		cm.idTo = idTo;
		cm.nameTo = nameTo;
		cm.messageId = mId;
		cm.m_NameInCache = key;

		// Rows for inactive windows still join their table but stay hidden until that window is
		// shown.
		if (wndId != currWndID)
			TransformTools.SetActiveRecursively(row, false);

        if ( row.transform.parent != null )
        {
            row.transform.parent.GetComponent<UITableChat>().onEndReposition = OnEndReposition;
            row.transform.parent.GetComponent<UITableChat>().repositionNow = true;
        }
		#endregion
	}

    /// <summary>
    /// The sender is the table's GameObject; this turns on the visibility check of the panel above
    /// it once rows are laid out.
    /// </summary>
    void OnEndReposition(object sender, System.EventArgs e)
    {
        ((GameObject)sender).transform.parent.GetComponent<UIPanel>().CheckVisibility = true;
    }

	/// <summary>
	/// Works like CreateMessage but clones GiftBlank, which already carries a ChatMessage with
	/// date, text and texture fields.
	/// </summary>
	public void CreateGift(int wndId, int mId, int idFrom, string nameFrom, int idTo, string nameTo, string date, string giftKey, int giftTitle)
	{
		string key = wndId.ToString() + "_" + mId.ToString().PadLeft(10, '0');
		if (m_MessagesCache.Contains(key))
		{
			return;
		}
		GameObject row = (GameObject)GameObject.Instantiate(GiftBlank.gameObject);
		row.GetComponent<UIDragPanelContents>().draggablePanel = this.m_DraggablePanels[wndId];
		row.name = key;
		m_MessagesCache.Add(key);

		row.transform.parent = TablesMessages[wndId];
		row.transform.localPosition = Vector3.zero;
		row.transform.localScale = Vector3.one;
		ChatMessage cm = row.GetComponent<ChatMessage>();
		cm.idFrom = idFrom;
		cm.nameFrom = nameFrom;
		cm.idTo = idTo;
		cm.nameTo = nameTo;
		cm.dateLabel.text = date;
		cm.giftTexture.useScaleCoeff = true;
		cm.giftTexture.scaleCoeff = 0.7f;

		cm.giftTexture.TextureName = giftKey;

		string fromColor = "[ff7070]";
		string toColor = "[80e373]";
		// As in CreateMessage, recipient id 0 means no recipient name.
		if (idTo == 0)
		{
			nameTo = string.Empty;
		}

		string toString = string.IsNullOrEmpty(nameTo.Trim()) ? string.Empty : ((m_UserId == idTo ? fromColor : toColor) + nameTo + "[-] ");
		// Both name parts depend on nameTo, so with no recipient the sender's name is left out
		// too.
		string fromString = string.IsNullOrEmpty(nameTo.Trim()) ? string.Empty : ((m_UserId == idFrom ? fromColor : toColor) + nameFrom + "[-] ");

		// The gift title is a locale id, shown between the localized texts 1809 and 1828.
		cm.textLabel.text = fromString + " " + Locale.GetText(1809) + " [ffa9a9]" + Locale.GetText(giftTitle) + "[-] " + Locale.GetText(1828) + " " + toString;

		cm.dateLabel.functionNameOnRecalc = "OnRecalck" + wndId.ToString();
		cm.dateLabel.eventReciever = this.transform;

		if (wndId != currWndID)
			TransformTools.SetActiveRecursively(row, false);

		row.transform.parent.SendMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);

        if ( row.transform.parent != null )
        {
            row.transform.parent.GetComponent<UITableChat>().onEndReposition = OnEndReposition;
            row.transform.parent.GetComponent<UITableChat>().repositionNow = true;
        }
	}

	/// <summary>
	/// Turns emoticons into inline sprite tags. The order matters: ":))" must be replaced before
	/// ":)", or "hi :))" would become the smiling sprite followed by a stray ")".
	/// </summary>
	internal static string ReplaceTextSmileys(string text)
	{
		// Here's code for smiles
		text = text.Replace(":))", "[i:sm_lol]");
		text = text.Replace(":)", "[i:sm_smiling]");
		text = text.Replace(":-)", "[i:sm_smiling]");
		text = text.Replace(":(", "[i:sm_sad]");
		text = text.Replace(":-(", "[i:sm_sad]");
		text = text.Replace(":D", "[i:sm_lol]");
		text = text.Replace(":-D", "[i:sm_lol]");
		text = text.Replace(":-d", "[i:sm_lol]");
		text = text.Replace(";)", "[i:sm_winking]");
		text = text.Replace(";-)", "[i:sm_winking]");
		text = text.Replace(";(", "[i:sm_crying]");
		text = text.Replace(";-(", "[i:sm_crying]");
		text = text.Replace(":*", "[i:sm_kissing]");
		text = text.Replace(":-*", "[i:sm_kissing]");
		text = text.Replace(":p", "[i:sm_tongue]");
		text = text.Replace(":P", "[i:sm_tongue]");
		// These four and the four ":o" lines below use look-alike letters from another alphabet,
		// so input typed on either keyboard maps to the same sprite.
		text = text.Replace(":р", "[i:sm_tongue]");
		text = text.Replace(":Р", "[i:sm_tongue]");
		text = text.Replace(":o", "[i:sm_surprised]");
		text = text.Replace(":O", "[i:sm_surprised]");
		text = text.Replace(":о", "[i:sm_surprised]");
		text = text.Replace(":О", "[i:sm_surprised]");
		text = text.Replace(":angry:", "[i:sm_angry]");
		text = text.Replace(":gold:", "[i:i_gold]");
		text = text.Replace(":shrooms:", "[i:i_shroo]");
		text = text.Replace(":heart:", "[i:i_br_heart]");
		text = text.Replace(":luck:", "[i:i_luck]");
		text = text.Replace(":bucks:", "[i:bucks]");
		text = text.Replace(":token:", "[i:i_token]");

		return text;
	}

	/// <summary>
	/// Reverse of ReplaceTextSmileys for the smiley picker. The codes are padded with spaces so
	/// they do not merge with nearby text, and unknown sprites give an empty string.
	/// </summary>
	internal static string GetSmileyText(string spriteName)
	{
		switch (spriteName)
		{
			case "sm_lol":
				return " :D ";
			case "sm_smiling":
				return " :) ";
			case "sm_sad":
				return " :( ";
			case "sm_winking":
				return " ;) ";
			case "sm_crying":
				return " ;( ";
			case "sm_kissing":
				return " :* ";
			case "sm_tongue":
				return " :P ";
			case "sm_surprised":
				return " :O ";
			case "sm_angry":
				return " :angry: ";
			case "i_gold":
				return " :gold: ";
			case "i_shroo":
				return " :shrooms: ";
			case "i_br_heart":
				return " :heart: ";
			case "i_luck":
				return " :luck: ";
			case "bucks":
				return " :bucks: ";
			case "i_token":
				return " :token: ";

			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// If the input still shows its placeholder, the smiley replaces it instead of being appended
	/// to it.
	/// </summary>
	private void OnReciveSmile(string spriteName)
	{
		string sn = GetSmileyText(spriteName);

		if (chatInputLabel.text == chatInputLabel.GetDefaultText())
		{
			chatInputLabel.text = sn;
		}
		else
		{
			chatInputLabel.text += sn;
		}
	}

	/// <summary>
	/// The this != null check is Unity's destroyed-object test, since label callbacks can arrive
	/// after the screen is gone.
	/// </summary>
	private void OnRecalck0(UILabel lbl)
	{
		if (this != null)
		{
            TablesMessages[0].GetComponent<UITableChat>().repositionNow = true;
		}
	}
	/// <summary>
	/// The chat table is repositioned at once through Reposition(true); the other two windows only
	/// set repositionNow.
	/// </summary>
	private void OnRecalck1(UILabel lbl)
	{
		if (this != null)
		{
            TablesMessages[1].GetComponent<UITableChat>().Reposition(true);
		}
	}

	private void OnRecalck2(UILabel lbl)
	{
		if (this != null)
		{
			TablesMessages[2].GetComponent<UITableChat>().repositionNow = true;
		}
	}

	/// <summary>
	/// Works only in the chat window. The sender must be a direct child of a row with ChatMessage,
	/// and the ban dialog gets the message id, sender name and full label text.
	/// </summary>
	private void OnBanClick(GameObject sender)
	{
		if (currWndID != 1)
		{
			return;
		}

        if (sender == null || sender.transform.parent == null)
		return;

		Transform row = sender.transform.parent;
        if (row.GetComponent<ChatMessage>() == null)
		return;

		GameObject cgb = World.LoadGuiObjectWithSnap("GUIInterface/GUIBanDialog", PanelNames.GetBanDialogPanel(), true, true);
		GUIBanDialogHandler bh = cgb.GetComponent<GUIBanDialogHandler>();
		ChatMessage cm = row.GetComponent<ChatMessage>();
		bh.messageId = cm.messageId;
		bh.NameFrom = cm.nameFrom;
		UILabel lbl = row.GetComponentInChildren<UILabel>();
		bh.messageText = lbl.text;
		bh.BanCompleted = OnBanClosed;

	}

	/// <summary>
	/// Refetches the chat so a ban notice shows up.
	/// </summary>
	void OnBanClosed(object sender, EventArgs e)
	{
		RefreshChatMessages();
	}

	/// <summary>
	/// Picks whom to write to. If neither side is the local player and the names differ, a chooser
	/// opens; otherwise the window opens to the other party. For example, a message from id 5 to id
	/// 7 seen by id 9 opens the chooser.
	/// </summary>
	private void OnMessageClick(GameObject sender)
	{
		if (currWndID == 2)
			return;

		var cm = sender.GetComponent<ChatMessage>();

		string nameFrom = cm.nameFrom;
		string nameTo = cm.nameTo;
		int idFrom = cm.idFrom;
		int idTo = cm.idTo;

		// System names are blanked, so a system message to "Bob" opens a window to Bob, and one
		// with no real name on either side does nothing.
		if (nameFrom == SystemChatName) nameFrom = string.Empty;
		if (nameTo == SystemChatName) nameTo = string.Empty;

		if (nameTo == string.Empty && nameFrom == string.Empty)
			return;

		if (cm == null)
			return;

		if (nameFrom != string.Empty &&
		nameTo != string.Empty &&
		idFrom != World.GetCharacter().m_UserID_int &&
		idTo != World.GetCharacter().m_UserID_int && nameTo != nameFrom)
		{
			GameObject cgsdm = World.LoadGuiObjectWithSnap("GUIInterface/GUISelectDestinationMessage", PanelNames.GetSelectDestinationPanel(), true, true);

			if (cgsdm == null)
				return;

			SelectDestinationMessageHandler sdmh = cgsdm.GetComponent<SelectDestinationMessageHandler>();
			if (sdmh == null)
				return;

			sdmh.name1 = nameFrom;
			sdmh.name2 = nameTo;

			sdmh.id1 = cm.idFrom;
			sdmh.id2 = cm.idTo;

			sdmh.evenReciever = transform;
			sdmh.functionName = "OnSelectDestination";
		}
		else
		{
			if ((idFrom == World.GetCharacter().m_UserID_int || nameFrom == string.Empty) &&
		   idTo != World.GetCharacter().m_UserID_int && nameTo != string.Empty)
			{
				if (World.UseDebugLog)
					Debug.LogWarning("cm.nameTo");
				OnShowChatMessageWindow(cm.idTo, cm.nameTo);
				return;
			}
			if ((idTo == World.GetCharacter().m_UserID_int || nameTo == string.Empty) &&
			idFrom != World.GetCharacter().m_UserID_int && nameFrom != string.Empty)
			{
				OnShowChatMessageWindow(cm.idFrom, cm.nameFrom);
				return;
			}
			// Reached when sender and recipient share a name and the recipient is not the local
			// player.
			if (idTo != World.GetCharacter().m_UserID_int && nameTo != string.Empty && nameFrom == nameTo)
			{
				OnShowChatMessageWindow(cm.idFrom, cm.nameFrom);
				return;
			}
		}
	}

	private void OnSelectDestination(SelectDestinationMessageHandler sdmh)
	{
		// selected equal to 1 means the first name; any other value picks the second.
		OnShowChatMessageWindow(sdmh.selected == 1 ? sdmh.id1 : sdmh.id2, sdmh.selected == 1 ? sdmh.name1 : sdmh.name2);
	}

	/// <summary>
	/// Mode 0 is current messages; the reply goes through OnClearMessages, which also re-enables
	/// the page slider.
	/// </summary>
	private void LoadCurrentMessages()
	{
        Packet packet = new GetChatMessagesPacket(m_AllMsgsPage, 0);
        // 0 - for current messages
        ServerHandler.QueuePacket(packet, OnClearMessages);
	}

	/// <summary>
	/// The slider stays disabled until OnClearMessages runs. Window 0 rows and their cache keys are
	/// removed first, so the new page's messages are not skipped as duplicates.
	/// </summary>
	private void LoadMessagesPage()
	{
		sliderMessages.IsEnable(false);
		ResetScrollPosition(0);

		ChatMessage[] messages = Windows[0].GetComponentsInChildren<ChatMessage>();

		panelMessages.enabled = false;
		
		foreach ( ChatMessage msg in messages)
		{
			m_MessagesCache.Remove(msg.gameObject.name);
			GameObject.Destroy(msg.gameObject);
		}

		panelMessages.enabled = true;

		Packet packet = new GetChatMessagesPacket(m_AllMsgsPage, 2);
        ServerHandler.QueuePacket(packet, OnClearMessages);
	}

	private void LoadAllMessages()
	{
		// Mode 1, the same request RefreshChatMessages sends; only the callback name differs.
		Packet packet = new GetChatMessagesPacket(m_AllMsgsPage, 1);
        ServerHandler.QueuePacket(packet, LoadAllMessages);
	}

	private void LoadAllMessages(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}

		LoadMessages(sender, true);
	}

	/// <summary>
	/// The Clear button's collider is enabled only when window 0's table holds at least one row.
	/// </summary>
	private void LoadMessagesCount()
	{
		ChatMessage[] cm = TablesMessages[0].GetComponentsInChildren<ChatMessage>();
		m_BtnClear.collider.enabled = (cm.Length == 0) ? false : true;
	}

	private void RefreshChatMessages()
	{
		Packet packet = new GetChatMessagesPacket(m_AllMsgsPage, 1);
        ServerHandler.QueuePacket(packet, OnChatMessagesLoaded);
	}

	/// <summary>
	/// The flag is cleared even when 6000 ms have not yet passed, so a request set 4 s after the
	/// last load sends nothing.
	/// </summary>
	private void Update()
	{
		if (needsRefresh && currWndID != 3)
		{
			needsRefresh = false;
			if ((DateTime.Now - currentUpdate).TotalMilliseconds > 6000)
			{
				RefreshChatMessages();
			}
		}
	}

	/// <summary>
	/// The reply is an ArrayList handled by the overload below, not a dictionary.
	/// </summary>
	private void LoadSupportMessages()
	{
		Packet packet = new FeedbackMessagesPacket();
        ServerHandler.QueuePacket(packet, LoadSupportMessages);
	}

	private void OnChatMessagesLoaded(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		LoadMessages(sender, true);
	}

	private void OnClearMessages(object sender, EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		LoadMessages(sender, false);
		sliderMessages.IsEnable(true);
	}

	/// <summary>
	/// Clears the scroll bar's messageIsSent after older messages arrive;
	/// BottomChatWindowIsRequested is reset inside LoadMessages.
	/// </summary>
	void OnOldMessagesLoaded(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		LoadMessages(sender, false);
		ChatScrollBar.messageIsSent = false;
	}

	private void LoadSupportMessages(object sender, System.EventArgs e)
	{
		if (this == null || sender == null)
		{
			return;
		}
		LoadFeedMessages((ArrayList)sender);
	}

	/// <summary>
	/// Only dictionary replies are used. my_messages goes to window 0, and all_messages and
	/// old_messages go to window 1. Afterwards the page label, timestamp, old-message guard,
	/// current table layout and Clear button are all updated.
	/// </summary>
	private void LoadMessages(object sender, bool isUpdate)
	{
		if (this == null || sender == null)
		{
			return;
		}
		ArrayList allList = null;
		ArrayList myList = null;
		ArrayList oldList = null;

		if (!(sender is Dictionary<string, object>))
		{
			return;
		}

		Dictionary<string, object> messages = (Dictionary<string, object>)sender;

		if (messages != null)
		{
			if (messages.ContainsKey("all_messages"))
			{
				allList = (ArrayList)messages["all_messages"];
			}
			if (messages.ContainsKey("my_messages"))
			{
				myList = (ArrayList)messages["my_messages"];
			}
			if (messages.ContainsKey("old_messages"))
			{
				oldList = (ArrayList)messages["old_messages"];
			}
			if (messages.ContainsKey("total_pages"))
			{
				sliderMessages.NumberOfSteps = (int)messages["total_pages"];
			}
			if (messages.ContainsKey("last_update"))
			{
				// The value is unboxed as int and then cast to UInt32 before the Unix conversion.
				UInt32 last = (UInt32)(int)messages["last_update"];
				lastChatFetch = Utility.GetDateTimeFromUnixTime(last);
			}
		}

		if (myList != null)
		{
			LoadMessages(myList, 0, false);
		}

		if (allList != null)
		{
			LoadMessages(allList, 1, false);
		}

		if (oldList != null)
		{
			LoadMessages(oldList, 1, true);
		}

		UpdatePageInfo(m_AllMsgsPage, sliderMessages.NumberOfSteps);

		currentUpdate = DateTime.Now;
		BottomChatWindowIsRequested = false;

		TablesMessages[currWndID].GetComponent<UITableChat>().repositionNow = true;
		TablesMessages[currWndID].BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);

		LoadMessagesCount();
	}

	/// <summary>
	/// Reverses the reply's list in place before creating rows, so entries are built last to first.
	/// </summary>
	private void LoadMessages(ArrayList list, int wnd, bool old_mess)
	{
		if ( this == null )
		{
			return;
		}

		if (list == null)
		{
			return;
		}

		list.Reverse();

		foreach (Dictionary<string, object> obj in list)
		{
			Dictionary<string, object> chatinfo = (Dictionary<string, object>)obj["chat"];
			{
				if ( this == null )
				{
					return;
				}
				LoadMessages(chatinfo, wnd);
			}
		}
	}

	/// <summary>
	/// An empty list keeps the "no feedback" text; the first non-empty reply destroys it and then
	/// adds each support entry to window 2.
	/// </summary>
	private void LoadFeedMessages(ArrayList list)
	{
		if (list == null)
		{
			return;
		}

		if (this == null)
		{
			return;
		}

		if ( list.Count == 0 )
		{
			return;
		}

		Destroy( emptyFeedBackText );

		foreach (Dictionary<string, object> obj in list)
		{
			Dictionary<string, object> chatinfo = (Dictionary<string, object>)obj["support"];

			if (this == null)
				break;
	
			LoadMessages(chatinfo, 2);
		}
	}

	// clear the messages each time we clear the chat
	private void ClearMessages(int wnd_id)
	{
		// Chained assignment resets both the current page and the page count to 1.
		sliderMessages.NumberOfSteps = m_AllMsgsPage = 1;
		sliderMessages.SetValue(0);
		UpdatePageInfo(m_AllMsgsPage, sliderMessages.NumberOfSteps);

		ChatMessage[] messages = TablesMessages[wnd_id].GetComponentsInChildren<ChatMessage>();

		for (int i = 0; i < messages.Length; i++)
		{
			GameObject.Destroy(messages[i].gameObject);
			// Removes the key stored on the row, so the same message can be loaded into that
			// window again later.
			m_MessagesCache.Remove(messages[i].m_NameInCache);
		}

		TablesMessages[wnd_id].GetComponent<UITableChat>().repositionNow = true;

		if (World.GetCharacter() != null)
		{
			World.GetCharacter().CurrentCullChatCount = 0;
		}
	}

	/// <summary>
	/// Each field is optional and keeps its default if missing. "from"/"to" override
	/// "from_id"/"to_id" when both are present, and a gift_key makes the entry a gift.
	/// </summary>
	private void LoadMessages(Dictionary<string, object> msg, int wndId)
	{
		#region Variables
		string message = string.Empty;
		string date = string.Empty;
		string nameFrom = SystemChatName;
		string nameTo = SystemChatName;
		int fromId = 0, toId = 0, id = 0;
		bool isGift = false;
		string giftKey = string.Empty;
		int giftTitle = 0;
		bool isSystem = false;
		int banDuration = 0;
		bool mf = false, mt = false;
		#endregion

		#region Parsing
		if (msg.ContainsKey("id"))
		{
			id = (int)msg["id"];
		}
		if (msg.ContainsKey("message"))
		{
			message = msg["message"].ToString();
		}
		if (msg.ContainsKey("from_id"))
		{
			fromId = (int)msg["from_id"];
		}
		if (msg.ContainsKey("to_id"))
		{
			toId = (int)msg["to_id"];
		}

		if (msg.ContainsKey("from"))
		{
			fromId = (int)msg["from"];
		}
		if (msg.ContainsKey("to"))
		{
			toId = (int)msg["to"];
		}

		if (msg.ContainsKey("created_at"))
		{
			date = ConvertChatDate(msg["created_at"]);
		}
		if (msg.ContainsKey("extra"))
		{
			Dictionary<string, object> extra = (Dictionary<string, object>)msg["extra"];
			if (extra.ContainsKey("name_from"))
			{
				nameFrom = extra["name_from"].ToString();
			}
			if (extra.ContainsKey("name_to"))
			{
				nameTo = extra["name_to"].ToString();
			}
			if (extra.ContainsKey("gift_key"))
			{
				giftKey = extra["gift_key"].ToString();
				isGift = true;
			}
			if (extra.ContainsKey("gift_title"))
			{
				giftTitle = (int)extra["gift_title"];
			}
			if (extra.ContainsKey("is_system"))
			{
				isSystem = (bool)extra["is_system"];
			}
			if (extra.ContainsKey("ban_duration"))
			{
				banDuration = (int)extra["ban_duration"];
			}
			if (extra.ContainsKey("mf"))
			{
				mf = (int)extra["mf"] == 1 ? true : false;
			}
			if (extra.ContainsKey("mt"))
			{
				mt = (int)extra["mt"] == 1 ? true : false;
			}
		}
		#endregion

		#region UI

		// Rows from ignored senders are skipped, but their ids still count toward the marker
		// below.
		if (!ChatIgnoreListHandler.IsUserIgnored(fromId))
		{
			if (isGift)
			{
				CreateGift(wndId, id, fromId, nameFrom, toId, nameTo, date, giftKey, giftTitle);
			}
			else
			{
				CreateMessage(wndId, id, fromId, nameFrom, toId, nameTo, date, message, isSystem, banDuration, mf, mt);
			}
		}
		#endregion

		#region Messages Marking
		// Tracks the smallest id seen in chat; for example, loading ids 120, 118 and 125 leaves
		// 118, which OnChatScrollEnd sends to fetch older messages.
		if (wndId == 1) // Chat messages
		{
			if (m_LastRequestedMessageId == -1)
			{
				m_LastRequestedMessageId = id;
			}
			if (m_LastRequestedMessageId > id)
			{
				m_LastRequestedMessageId = id;
			}
		}

		#endregion
	}

	/// <summary>
	/// Null gives an empty string. A Unix time before today shows as dd/MM/yyyy and anything later
	/// as HH:mm.
	/// </summary>
	public static string ConvertChatDate(object inputdate)
	{
		string outputdate = string.Empty;

		if (inputdate != null)
		{
			DateTime currentDateTime = DateTime.UtcNow;

			UInt32 OutUnixTime = (UInt32)(int)inputdate;
			currentDateTime = Utility.GetDateTimeFromUnixTime(OutUnixTime);
			outputdate = string.Format("{0:HH:mm}", currentDateTime);
			if (currentDateTime < DateTime.Today)
			{
				outputdate = string.Format("{0:dd/MM/yyyy}", currentDateTime);
			}
		}
		return outputdate;
	}

	private void OnSliderChangeEnd(UISlider sender)
	{
		// currentStep is zero-based, so step 2 loads page 3.
		m_AllMsgsPage = sender.currentStep + 1;
		UpdatePageInfo(m_AllMsgsPage, sender.NumberOfSteps);
		LoadMessagesPage();
	}

    /// <summary>
    /// The slider is disabled while it moves and enabled again only when the page reply reaches
    /// OnClearMessages.
    /// </summary>
    void OnSliderChange(UISlider sender)
    {
        sliderMessages.IsEnable( false );
    }

	private void UpdatePageInfo(int cur, int total)
	{
		// For example page 3 of 7 shows the localized caption, then "3/7" on a second line.
		pageInfoLabel.text = Locale.GetText(1193) + "\n" + cur + "/" + total;
	}

    /// <summary>
    /// True only when the trimmed text is not empty and differs from the trimmed placeholder.
    /// </summary>
    internal static bool HasUserText(UIBaseInput bi)
    {
        return bi.text.Trim() != bi.GetDefaultText().Trim() && bi.text.Trim() != string.Empty;    
    }

	private void OnClickSendChat()
	{
		if (!World.CheckCanProceed())
			return;

		// Check for Chat
		if (!HasUserText(chatInputLabel))
			return;

		string chatOutput = GUIChatMessageHandler.FilterMessageText(chatInputLabel.text);

		// Posts to recipient 0 with no name, and the reply goes through OnChatMessagesLoaded so
		// new chat rows appear without a separate fetch.
		Packet packet = new PostChatMessagePacket(0, string.Empty, chatOutput, m_AllMsgsPage, false, false);
		ServerHandler.QueuePacket(packet, OnChatMessagesLoaded);

		chatInputLabel.text = chatInputLabel.GetDefaultText();
	}

    private void OnClickSendFeed()
    {
        // Feed for check
        if (!HasUserText(feedInputLabel))
            return;

		// The 4096 passed here is the size limit given to SanitizeMessage for feedback text.
		string feedOutput = GUIChatMessageHandler.SanitizeMessage(feedInputLabel.text, 4096);

		Packet packet = new FeedbackPacket(feedOutput);
		ServerHandler.QueuePacket(packet, OnSentNewSupportMessage);

		feedInputLabel.text = feedInputLabel.GetDefaultText();
    }

	/// <summary>
	/// After a feedback post, the whole support list is requested again to show the new entry.
	/// </summary>
	private void OnSentNewSupportMessage(object sender, System.EventArgs e)
	{
		Packet packet = new FeedbackMessagesPacket();
        ServerHandler.QueuePacket(packet, LoadSupportMessages);
	}

	private void OnClickSendMessage()
	{
		// Id -1 with an empty name means no recipient is preset, which also triggers
		// RepositionButtons.
		OnShowChatMessageWindow(-1, string.Empty);
	}

	private void OnClickIgnoreList()
	{
		GameObject ignoreList = World.LoadGuiObjectWithSnap("GUIChatIgnoreList", PanelNames.GetIgnoreListPanel(), true, true);
		ignoreList.GetComponent<ChatIgnoreListHandler>().Init(OnIgnoreListClosed);
	}
	
	private void OnIgnoreListClosed(object sender, EventArgs e)
	{
	}

	private void OnShowChatMessageWindow(int id, string _name)
	{

		GameObject cgcm = World.LoadGuiObjectWithSnap("GUIChatMessage", PanelNames.GetChatMessagePanel(), true, true);

		if (cgcm == null)
			return;
		GUIChatMessageHandler cgcmh = cgcm.GetComponent<GUIChatMessageHandler>();

		if (cgcmh == null)
			return;

		// The last argument tells the message window whether it was opened from the messages tab.
		cgcmh.Init(id, _name, m_AllMsgsPage, OnChatMessagesLoaded, currWndID == 0);
		if (id == -1)
			cgcmh.RepositionButtons();
	}

	/// <summary>
	/// The flag allows one old-message request at a time until LoadMessages resets it; before any
	/// chat row is loaded, the id sent is -1.
	/// </summary>
	private void OnChatScrollEnd()
	{
		if (!BottomChatWindowIsRequested)
		{
            if (World.UseDebugLog)
				Debug.LogWarning("111");
			BottomChatWindowIsRequested = true;
			Packet packet = new GetOldMessagesPacket(m_LastRequestedMessageId);
            ServerHandler.QueuePacket(packet, OnOldMessagesLoaded);
		}
	}

	private void OnClickOnline()
	{
		World.LoadGuiObjectWithSnap("GUIChatOnline", PanelNames.GetChatOnlinePanel(), true, true);
	}

	private void OnClearAllClick()
	{
		DialogManager.ShowDialogWindowNGUI(274, OnConfirmClearTabChat);
	}

	bool OnConfirmClearTabChat(object sender, EButton selected_button)
	{
		// Only Yes sends the clear request; the dialog callback returns true for every button.
		if ( selected_button == EButton.Yes )
        { 
			Packet packet = new ClearAllMessagesPacket();
            ServerHandler.QueuePacket(packet, OnClearChatRecords);
        }

		return true;
	}
	
	/// <summary>
	/// Clears window 0 locally and then opens the chat tab with forse set, so no refresh is sent.
	/// </summary>
	private void OnClearChatRecords(object sender, System.EventArgs e)
	{
		ClearMessages(0);
		SetWindow(1, true);
	}

	#region Variables
	/// <summary>
	/// Set by OnChatScrollEnd and cleared in LoadMessages after any dictionary reply.
	/// </summary>
	private bool BottomChatWindowIsRequested = false;
	/// <summary>
	/// Static, so it can be set without a reference to this screen; Update reads it and clears it.
	/// </summary>
	internal static bool needsRefresh = false;

	private Transform m_MyMessageBlank;
	private Transform m_MessageBlank;
	#endregion
}
