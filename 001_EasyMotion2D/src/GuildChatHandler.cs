/*
 * Runs the guild chat window: a paged message list driven by a slider, and a list of guild members
 * with their online state. Messages arrive in one of two ways. RefreshMessages clears the visible
 * messages and requests a whole page, while LoadMessages asks for messages newer than LastId. Both
 * replies go through GuildViewRecived, then ParseMessage, then CreateMessage, which uses
 * m_UpdateStr to skip ids already shown. The static pendingRefresh flag lets Update fetch new
 * messages while page 1 is open, at most once per 6 seconds after the last reply. Clicking a
 * member or a message opens a private-message window addressed to the chosen player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildChatHandler : MonoBehaviour
{
    public Transform messageBlank;
    public Transform onlineBlank;
    public UITableChat tableChat;
    public UITableChat tableOnline;
    public UIBaseInput inputLabel;
    public UISlider sliderMessages;
    public UILabel pageInfoLabel;
    public UIPanel panelMessages;
    /// <summary>
    /// Set on every message reply and by RefreshedMessage; while still at its default value, the
    /// first throttle check in Update passes.
    /// </summary>
    DateTime LastUpdateTime;

    /// <summary>
    /// Highest message id parsed so far; it is sent by LoadMessages so the server returns only
    /// newer messages.
    /// </summary>
    int LastId;
    string m_stringRIP = "R.I.P.";
    int currentPage = 1;
    int totlalPages = 1;
    /// <summary>
    /// Zero-padded ids of the messages currently built; each id is also the name of its message
    /// object.
    /// </summary>
    List<string> m_UpdateStr = new List<string>();
    /// <summary>
    /// Static, so one flag is shared by every instance of this handler.
    /// </summary>
    internal static bool pendingRefresh = false;

    void Start()
    {
        // The templates are moved under this object and hidden; message lines are cloned from
        // them.
        messageBlank.transform.parent = transform;
        TransformTools.SetActiveRecursively(messageBlank.gameObject, false);

        onlineBlank.transform.parent = transform;
        TransformTools.SetActiveRecursively(onlineBlank.gameObject, false);

        RefreshMessagesAndMembers();
    }

    void Update()
    {
        // Only page 1 polls. The flag is cleared even when the 6000 ms window has not passed, so a
        // request that comes 4 s after the last reply is dropped rather than delayed.
        if (pendingRefresh && currentPage == 1)
        {
            pendingRefresh = false;
            if ((System.DateTime.Now - LastUpdateTime).TotalMilliseconds > 6000)
                LoadMessages();
        }
    }

    void RefreshMessagesAndMembers()
    {
        // With nothing shown, a full page is fetched; otherwise only messages newer than LastId
        // are requested, and the existing lines are kept.
        if (m_UpdateStr.Count == 0)
            RefreshMessages();
        else
            LoadMessages();
        OnRefreshOnlineClick();
        TransformTools.SetActiveRecursively(sliderMessages.thumbTooltip.gameObject, false);
    }

    /// <summary>
    /// Start runs only once, so a chat that was hidden and shown again refreshes here.
    /// </summary>
    internal void Init()
    {
        RefreshMessagesAndMembers();
    }

    /// <summary>
    /// Called right after the chat tab refreshed the window: a poll still pending is dropped and
    /// the 6-second throttle restarts, so Update does not load the same messages again.
    /// </summary>
    internal void RefreshedMessage()
    {
        pendingRefresh = false;
        LastUpdateTime = DateTime.Now;
    }

    void OnRefreshOnlineClick()
    {
        Packet packet = new GuildMembersPacket(World.GetCharacter().GetClanId());
        ServerHandler.QueuePacket(packet, new EventHandler(MembersListDataRecived));
    }

    void MembersListDataRecived(object sender, EventArgs e)
    {
        // Unity's overloaded null check: the reply can arrive after this component has been
        // destroyed.
        if (this == null)
            return;

        // The reply is a list of entries; entries without a "user" table are skipped.
        ArrayList tAList = (ArrayList)sender;
        foreach (Dictionary<string, object> user_dict in tAList)
        {
            if (!user_dict.ContainsKey("user"))
                continue;
            Dictionary<string, object> tune = (Dictionary<string, object>)user_dict["user"];
            string uname = string.Empty;
            int uid = 0;
            bool uOnline = false;
            int uPos = 0;
            // Defaults used for missing keys: gender "f", position 0, offline.
            string uGender = "f";
            if (tune.ContainsKey("name"))
                uname = tune["name"].ToString();
            if (tune.ContainsKey("id"))
                uid = (int)tune["id"];
            if (tune.ContainsKey("is_online"))
                uOnline = (bool)tune["is_online"];
            if (tune.ContainsKey("position"))
                uPos = (int)tune["position"];
            if (tune.ContainsKey("gender"))
                uGender = tune["gender"].ToString();
            CreateOnlineLine(uid, uname, uOnline, uPos, uGender);
        }
    }

    internal void DestroyMessages()
    {
        TransformTools.SetActiveRecursively(messageBlank.gameObject, false);
        TransformTools.SetActiveRecursively(onlineBlank.gameObject, false);
    }

    void OnSendMessageClick()
    {
        Debug.LogWarning(inputLabel.text);
        if (!ChatHandler.HasUserText(inputLabel))
            return;


        string message = GUIChatMessageHandler.FilterMessageText(inputLabel.text);

        Packet packet = new GuildChatPostPacket(message);
        ServerHandler.QueuePacket(packet);

        inputLabel.text = inputLabel.GetDefaultText();
    }

    void OnReciveSmile(string spriteName)
    {
        string smile = ChatHandler.GetSmileyText(spriteName);
        if (inputLabel.text == inputLabel.GetDefaultText())
            inputLabel.text = smile;
        else
            inputLabel.text += smile;
    }

    /// <summary>
    /// Clears the current lines and removes their ids from m_UpdateStr, so the requested page can
    /// rebuild them rather than being skipped as duplicates.
    /// </summary>
    void RefreshMessages()
    {
        SetCurrentPosition(0);
        ChatMessage[] messages = tableChat.GetComponentsInChildren<ChatMessage>();
        panelMessages.enabled = false;
        foreach (ChatMessage message in messages)
        {
            m_UpdateStr.Remove(message.name);
            UnityEngine.Object.Destroy(message.gameObject);
        }
        panelMessages.enabled = true;

        Packet packet = new GuildMessagesPacket(currentPage);
        ServerHandler.QueuePacket(packet, new EventHandler(GuildViewRecived));
    }

    void LoadMessages()
    {
        // Replies to this request and to the page request share one handler.
        Packet packet = new GetNewGuildMessagesPacket(LastId);
        ServerHandler.QueuePacket(packet, new EventHandler(GuildViewRecived));
    }

    void SetCurrentPosition(int id)
    {
        // The id argument is ignored; the first child scrollbar is always reset to 0.
        this.GetComponentInChildren<UIScrollBar>().scrollValue = 0;
    }

    void GuildViewRecived(object sender, EventArgs e)
    {
        if (this == null)
            return;

        LastUpdateTime = DateTime.Now;
        Dictionary<string, object> tResp = new Dictionary<string, object>();
        ArrayList tAList = new ArrayList();

        // Handles two reply shapes: a table holding "list" and "total_pages", or a bare list of
        // messages. A "list" entry replaces any bare list.
        if (sender is Dictionary<string, object>)
            tResp = (Dictionary<string, object>)sender;
        if (sender is ArrayList)
            tAList = (ArrayList)sender;

        if (tResp.ContainsKey("list"))
            tAList = (ArrayList)tResp["list"];
        if (tResp.ContainsKey("total_pages"))
            totlalPages = (int)tResp["total_pages"];

        sliderMessages.NumberOfSteps = totlalPages;
        UpdatePageInfo();

        foreach (Dictionary<string, object> msg in tAList)
        {
            ParseMessage(msg);
        }
        // Re-enables the slider that OnSliderChange disabled during dragging.
        sliderMessages.IsEnable(true);

    }

    void ParseMessage(Dictionary<string, object> msg)
    {
        string nameFrom = string.Empty;
        string nameTo = string.Empty;
        int idFrom = 0;
        int idTo = 0;
        string message = string.Empty;
        string created_at = string.Empty;
        int ID = 0;
        if (msg.ContainsKey("id"))
            ID = (int)msg["id"];
        if (ID > LastId)
            LastId = ID;
        if (msg.ContainsKey("message"))
            message = msg["message"].ToString();
        if (msg.ContainsKey("to_id"))
            idTo = (int)msg["to_id"];
        if (msg.ContainsKey("to_name"))
            nameTo = msg["to_name"].ToString();
        if (msg.ContainsKey("from_id"))
            idFrom = (int)msg["from_id"];
        if (msg.ContainsKey("from_name"))
            nameFrom = msg["from_name"].ToString();
        if (msg.ContainsKey("created_at"))
            created_at = ChatHandler.ConvertChatDate(msg["created_at"]);

        CreateMessage(ID, idFrom, nameFrom, idTo, nameTo, created_at, message);
    }

    public void CreateMessage(int mId, int idFrom, string nameFrom, int idTo, string nameTo, string date, string message)
    {
        int m = World.GetCharacter().m_UserID_int;
        // Padding to 10 digits gives every id the same width, so string order matches numeric
        // order; for example, 42 becomes "0000000042".
        string str = mId.ToString().PadLeft(10, '0');
        if (m_UpdateStr.Contains(str))
            return;
        m_UpdateStr.Add(str);
        message = ChatHandler.ReplaceTextSmileys(message);

        GameObject tObj = UnityEngine.Object.Instantiate(messageBlank.gameObject) as GameObject;
        // The template is inactive, so each clone has to be activated.
        TransformTools.SetActiveRecursively(tObj, true);

        tObj.name = str;
        UILabel label = tObj.GetComponentInChildren<UILabel>();
        tObj.transform.parent = tableChat.transform;
        tObj.transform.localPosition = Vector3.zero;
        tObj.transform.localScale = Vector3.one;
        label.LocaleID = 0;
        // A name involving the current user is drawn in ff7070 and other names in 80e373. In a
        // message from the user to another player, the sender name is ff7070 and the recipient
        // 80e373.
        string colorFrom = "[ff7070]";
        string colorTo = "[80e373]";
        // A recipient id of 0 hides the recipient, so textTo stays empty and no ">>" part is
        // shown.
        if (idTo == 0)
            nameTo = string.Empty;
        string textTo = nameTo.Trim() == string.Empty ? string.Empty : ">> " + (m == idTo ? colorFrom : colorTo) + nameTo + "[-] ";
        label.text = date + " " + (m == idFrom ? colorFrom : colorTo) + nameFrom + "[-] " + textTo + message;
        // When the label re-measures its text, OnRecalckGuild is called on this transform and lays
        // the table out again.
        label.functionNameOnRecalc = "OnRecalckGuild";
        label.eventReciever = transform;
        ChatMessage cm = tObj.AddComponent<ChatMessage>();
        cm.idFrom = idFrom;
        cm.nameFrom = nameFrom;
        cm.idTo = idTo;
        cm.nameTo = nameTo;
        cm.messageId = mId;

        // The callback is replaced with each new message; after layout, it turns on visibility
        // checks for the panel that is the parent of the sender object.
        tableChat.onEndReposition = new EventHandler(this.OnRepositionCallback);
        tableChat.repositionNow = true;
    }

    void OnRepositionCallback( object sender, EventArgs e )
    {
        GameObject obj = (GameObject)sender;
        obj.transform.parent.GetComponent<UIPanel>().CheckVisibility = true;
    }

    void OnRecalckGuild(UILabel lbl)
    {
        if (this != null)
            tableChat.repositionNow = true;
    }

    void OnItemClick(GameObject sender)
    {
        GuildTabLineOnlineHandler guildData = sender.GetComponent<GuildTabLineOnlineHandler>();
        CreateGUIChatGuildMessage(guildData.memberId, guildData.memberName);
    }

    void OnMessageClick(GameObject sender)
    {
        ChatMessage cm = sender.GetComponent<ChatMessage>();
        String NameFrom = cm.nameFrom;
        String NameTo = cm.nameTo;
        int IdFrom = cm.idFrom;
        int IdTo = cm.idTo;
        // Names equal to "R.I.P." are treated as absent, so they cannot be picked as a recipient.
        if (NameFrom == m_stringRIP)
            NameFrom = string.Empty;
        if (NameTo == m_stringRIP)
            NameTo = string.Empty;

        if (NameTo == string.Empty && NameFrom == string.Empty)
            return;

        if( cm == null )
            return;
        // A message between two other, different players opens a popup to choose which of the two
        // to write to; the answer comes back through OnSelectDestination.
        if (NameFrom != string.Empty && NameTo != string.Empty &&
            IdFrom != World.GetCharacter().m_UserID_int &&
            IdTo != World.GetCharacter().m_UserID_int &&
            NameTo != NameFrom)
        {
            GameObject selectDestinationMessage = World.LoadGuiObjectWithSnap("GUISelectDestinationMessage", PanelNames.GetPopupPanel(), true, true);
            if (selectDestinationMessage == null)
                return;
            SelectDestinationMessageHandler sdmh = selectDestinationMessage.GetComponent<SelectDestinationMessageHandler>();
            if (sdmh == null)
                return;
            sdmh.name1 = NameFrom; sdmh.name2 = NameTo; sdmh.id1 = cm.idFrom; sdmh.id2 = cm.idTo;
            sdmh.evenReciever = transform;
            sdmh.functionName = "OnSelectDestination";
            return;
        }
        // A message sent by the user, or one with no sender, is answered to its recipient when
        // that recipient is another player.
        if ((IdFrom == World.GetCharacter().m_UserID_int || NameFrom == string.Empty) && IdTo != World.GetCharacter().m_UserID_int && NameTo != string.Empty)
        {
			if(World.UseDebugLog){
	            Debug.LogWarning("cm.nameTo");
			}
            CreateGUIChatGuildMessage(cm.idTo, cm.nameTo);
            return;
        }
        // A message sent to the user, or one with no recipient, is answered to its sender.
        if ((IdTo == World.GetCharacter().m_UserID_int || NameTo == string.Empty) && IdFrom != World.GetCharacter().m_UserID_int && NameFrom != string.Empty)
        {
            CreateGUIChatGuildMessage(cm.idFrom, cm.nameFrom);
            return;
        }
        // A message whose sender and recipient carry the same name, not the user, goes to the
        // sender.
        if (IdTo != World.GetCharacter().m_UserID_int && NameTo != string.Empty && NameFrom == NameTo)
        {
            CreateGUIChatGuildMessage(cm.idFrom, cm.nameFrom);
            return;
        }
    }

    void OnSelectDestination(SelectDestinationMessageHandler sdmh)
    {
        // A selection of 1 picks the first player (the sender); any other value picks the second.
        CreateGUIChatGuildMessage(sdmh.selected == 1 ? sdmh.id1 : sdmh.id2, sdmh.selected == 1 ? sdmh.name1 : sdmh.name2);
    }

    void CreateGUIChatGuildMessage(int id, string _name)
    {
        GameObject obj = World.LoadGuiObjectWithSnap("GUIChatGuildMessage", PanelNames.GetChatPanel(), true, true);
        if (obj == null)
            return;
        GUIChatGuildMessageHandler msg = obj.GetComponent<GUIChatGuildMessageHandler>();
        if (msg == null)
            return;
        msg.Init(id, _name);
        // An id of -1 opens a window with no recipient, and its gift button is removed;
        // OnClickSendMessage uses this.
        if (id == -1)
            msg.RemoveGiftButton();
    }

    void OnClickSendMessage()
    {
        CreateGUIChatGuildMessage(-1, string.Empty);
    }

    void CreateOnlineLine(int id, string name, bool isOnline, int status, string gender)
    {
        // The key puts 2 minus the position before the name: position 2 with name "Ann" gives
        // "0_Ann", and position 0 gives "2_Ann". An existing line with that key only has its
        // online state updated.
        string keyName = (2 - status).ToString() + "_" + name;
        Transform lastMessage = tableOnline.transform.FindChild(keyName);
        if (lastMessage == null)
        {
            GameObject tObj = UnityEngine.Object.Instantiate(onlineBlank.gameObject) as GameObject;

            tObj.transform.parent = tableOnline.transform;
            tObj.transform.localPosition = Vector3.zero;
            tObj.transform.localScale = Vector3.one;

            tObj.name = keyName;
            GuildTabLineOnlineHandler member = tObj.GetComponent<GuildTabLineOnlineHandler>();
            member.Init(id, name, isOnline, status, gender);
            member.labelName.functionNameOnRecalc = "OnRecalckOnline";
        }
        else
        {
            GuildTabLineOnlineHandler member = lastMessage.GetComponent<GuildTabLineOnlineHandler>();
            member.SetOnline(isOnline);
        }
        tableOnline.repositionNow = true;
    }

    void OnRecalckOnline(UILabel lbl)
    {
        if (this != null)
            tableOnline.repositionNow = true;
    }

    void UpdatePageInfo()
    {
        // Shows locale 1193 above the page counter, for example "2/5".
        pageInfoLabel.text = Locale.GetText(1193) + "\n" + currentPage + "/" + totlalPages;
    }

    void OnSliderChangeEnd(UISlider sender)
    {
        // Slider steps start at 0 and pages at 1, so step 0 loads page 1.
        currentPage = sender.currentStep + 1;
        UpdatePageInfo();
        RefreshMessages();
    }

    void OnSliderChange(UISlider sender)
    {
        // The slider stays disabled while dragging, until the next reply re-enables it.
        sliderMessages.IsEnable(false);
    }
}
