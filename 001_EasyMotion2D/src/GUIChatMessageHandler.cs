/*
 * Drives a chat message compose window. One of the Init overloads sets the recipient id and name,
 * the privacy flag, and an optional page and send callback. Start then localizes the placeholders
 * and hides the user-info and ignore controls when there is no recipient. OnSendClick reads the
 * inputs, cleans the text through FilterMessageText and drops empty or placeholder input. A
 * private message to a typed name with no known id is first checked with the server;
 * OnSearchNickCallBack then calls SendMessage, which queues the post packet and destroys the
 * window. Other buttons fetch the recipient's profile, add them to the ignore list after
 * confirmation, or open the gift shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIChatMessageHandler : MonoBehaviour
{
    /// <summary>
    /// A value of zero or less means no known recipient id: Start hides the ignore control, and
    /// OnSendClick checks a typed name with the server before sending.
    /// </summary>
    private int toUserID = -1;
    private string toUserName = string.Empty;
    private string messageStr = string.Empty;
    /// <summary>
    /// Stays -1 unless the five-argument Init sets it, and is passed as is to the post packet.
    /// </summary>
    private int page = -1;
    private bool friendshipRequest;
    public UIInput inputName;
    public UIInput inputMessage;
    public UISprite userInfo;
    public UISprite userAddToIgnor;
    public UICheckbox2Texture checkBoxPrivate;
    public UILabel labelName;
    public UILabel labelMessage;
    public UIButtonsGroup buttonsGroup;
    public UIButtonColored giftButton;
    private bool isPrivateMessage = true;

    /// <summary>
    /// Static, so it is shared by every instance; SendMessage clears it after queuing a packet.
    /// </summary>
    internal static bool sendInProgress;

    /// <summary>
    /// Maximum message length in characters that FilterMessageText applies.
    /// </summary>
    private static int _lettersInMessage = 256;

    /// <summary>
    /// When set, SendMessage passes it as the packet's callback; otherwise the packet is queued
    /// with no callback.
    /// </summary>
    private EventHandler onSendHandler;

    public bool lockPlayerInfo;

    /// <summary>
    /// Called with a null sender and null args from OnDestroy whenever it is set.
    /// </summary>
    private EventHandler onMessageHandlerClosed;

    private void Start()
    {
        inputName.SetDefaultText(Locale.GetText(inputName.GetComponentInChildren<UILabel>().LocaleID));
        inputMessage.SetDefaultText(Locale.GetText(inputMessage.GetComponentInChildren<UILabel>().LocaleID));

        // Re-applies any name given by Init; with an empty name the name input stays editable and
        // the user-info control is hidden below.
        setName(toUserName);
        if (toUserName == string.Empty || lockPlayerInfo)
            TransformTools.SetActiveRecursively(userInfo.gameObject, false);
        checkBoxPrivate.isChecked = isPrivateMessage;
        if (toUserID <= 0)
            TransformTools.SetActiveRecursively(userAddToIgnor.gameObject, false);
    }

    /// <summary>
    /// Removes the gift button and flags the group to lay out the remaining buttons again.
    /// </summary>
    internal void RepositionButtons()
    {
        if (giftButton != null)
            UnityEngine.Object.Destroy(giftButton.gameObject);
        buttonsGroup.repositionNow = true;
    }

    internal void Init(bool withFriendsship, int id, string name)
    {
        friendshipRequest = true;
        toUserID = id;
        setName(name);
    }

    internal void Init(int id, string name)
    {
        friendshipRequest = true;
        toUserID = id;
        setName(name);
    }

    internal void Init(int id, string name, bool isPrivateMessage)
    {
        friendshipRequest = true;
        this.isPrivateMessage = isPrivateMessage;
        toUserID = id;
        setName(name);
    }

    internal void Init(int id, string name, int page, EventHandler _eh, bool isPrivateMessage)
    {
        this.isPrivateMessage = isPrivateMessage;
        toUserID = id;
        setName(name);
        this.page = page;
        onSendHandler = _eh;
    }

    /// <summary>
    /// With a non-empty name, clears the label's LocaleID, fills the name input and turns its
    /// BoxCollider into a trigger; with a null or empty name it only stores the value.
    /// </summary>
    private void setName(string name)
    {
        toUserName = name;

        if (string.IsNullOrEmpty(toUserName))
            return;

        labelName.LocaleID = 0;
        inputName.text = toUserName;
        inputName.GetComponent<BoxCollider>().isTrigger = true;
    }

    private void OnPrivateClick(bool isChecked)
    {
        isPrivateMessage = isChecked;
    }

    private void OnUserinfoClick()
    {
        // The reply arrives in OnUserInfoRecieved, with a dictionary as the sender.
        Packet cm = new PlayerInfoPacket(toUserID.ToString());
        ServerHandler.QueuePacket(cm, OnUserInfoRecieved);
    }

    private void OnAddToIgnoreClick()
    {
        DialogManager.ShowDialogWindowNGUI(EMessage.IgnorAddNotice, this.OnAddToIgnoreDialogClick);
    }

    /// <summary>
    /// Queues the ignore request only for Yes, and returns true for every button.
    /// </summary>
    private bool OnAddToIgnoreDialogClick(System.Object sender, EButton but)
    {
        if (but == EButton.Yes)
        {
            Packet cm = new AddToIgnorePacket(toUserID);
            ServerHandler.QueuePacket(cm, OnIgnorAdd);
        }

        return true;
    }

    private void OnIgnorAdd(object sender, System.EventArgs e)
    {
        // Reloads the ignore list once the server has handled the add.
        ChatIgnoreListHandler.RequestIgnoreList();
    }

    private void OnGiftClick()
    {
        GameObject go = World.LoadGuiObjectWithSnap("GUIGiftShop", PanelNames.bni(), true, true);
        GiftsShopHandler gh = go.GetComponent<GiftsShopHandler>();
        if(gh!=null)
        {
            // Gives the shop the recipient id and this window's transform.
            gh.Init(toUserID, Merchant.ItemsById, null, null, transform);
        }
    }

    private void OnUserInfoRecieved(object sender, System.EventArgs e)
    {
        // The reply may arrive after the window is closed; Unity's overloaded == reports a
        // destroyed component as null, and the second check relies on that.
        if (sender == null)
            return;
        if(this==null)// object destroyed
            return;

        // Builds an opponent character from the reply's user table and, when present, its item
        // list, then shows it in a profile window whose send-message action is locked.
        CharacterInfo r = new CharacterInfo(EPoliticalSide.opponent);
        r.CreateBag();
        var recieved = (Dictionary<string, System.Object>)sender;
        var user = new Dictionary<string, System.Object>();
        if (recieved.ContainsKey("user"))
        {
            user = (Dictionary<string, System.Object>)recieved["user"];
            r.ApplyTable(user, false);
        }
        if(recieved.ContainsKey("user_items"))
        {
            r.ApplyItemsFromServer(recieved);
        }

        GameObject obj = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.bna(), true, true);

        if (obj == null)
            return;
        UserProfileHandler cs = obj.GetComponent<UserProfileHandler>();

        if (cs == null)
            return;
        cs.SetPlayer(r);
        cs.LockSendMessage = true;
    }

    private void OnSendClick()
    {
        toUserName = inputName.text;
        messageStr = labelMessage.text;

        // The text is cleaned before the checks, so a message made only of tabs or line breaks
        // becomes spaces and is rejected as empty.
        messageStr = FilterMessageText(messageStr);

        if (messageStr.Trim() == string.Empty)
            return;

        // Text equal to the localized placeholder means the user never typed; a public message may
        // have an empty name.
        if ((toUserName.Trim() == string.Empty && isPrivateMessage) ||
            toUserName == Locale.GetText(ELocale.PlayerName) ||
            messageStr == Locale.GetText(ELocale.MessageTxt))
            return;

        // Example: a private message to a typed name with toUserID -1 sends a CheckNamePacket and
        // returns, and sending resumes in OnSearchNickCallBack.
        if (isPrivateMessage && toUserName.Trim() != string.Empty && toUserID <= 0)
        {
            Packet cm = new CheckNamePacket(toUserName.Trim());
            ServerHandler.QueuePacket(cm, OnSearchNickCallBack);
            return;
        }

        SendMessage();
    }


    private void OnDestroy()
    {
        if (onMessageHandlerClosed != null)
            onMessageHandlerClosed(null, null);
    }

    private void OnBackClick()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    private void OnReciveSmile(String spriteName)
    {
        String sp = ChatHandler.GetSmileyText(spriteName);
       
        // While the input still shows its default text, the smiley replaces that text instead of
        // being appended to it.
        if (inputMessage.text == inputMessage.GetDefaultText())
            inputMessage.text = sp;
        else
            inputMessage.text +=sp;
    }

   private void SendMessage()
   {
        // When the world check fails, nothing is queued and the window stays open.
        if (!World.CheckCanProceed())
            return;

        Packet cm = new PostChatMessagePacket(toUserID, toUserName, messageStr, page, friendshipRequest, isPrivateMessage);

        if (onSendHandler == null)
            ServerHandler.QueuePacket(cm);
        else
            ServerHandler.QueuePacket(cm, onSendHandler);

       sendInProgress = false;
       OnBackClick();
   }


    private void OnSearchNickCallBack(object sender, EventArgs e)
    {
        if (this == null)//object destroyed
            return;

        // The sender is a bool that tells whether the name was found. If it was, the message is
        // sent; if not, a warning with a single Back button is shown and the window stays open.
        if ((bool)sender)
        {
            DialogManager.RemoveDialog(131);
            SendMessage();
        }
        else
        {
            WrapWndParams wndparams = new WrapWndParams(EMessage.Warning);
            wndparams.Caption = Locale.GetText(ELocale.Warning);
            wndparams.text = Locale.GetText(ELocale.FindFriendError);
            wndparams.NoticeId = "ib_notice";
            wndparams.sound = EDialogSound.ui_neudacha;
            WrapWndParams wparams = wndparams;
            System.Collections.ArrayList tmp = new System.Collections.ArrayList();
            tmp.Add(EButton.Back);
            wparams.Buttons = tmp;
            DialogManager.ShowDialogWindowNGUI(wndparams);
        }
    }

    internal static String FilterMessageText(String inputStr)
    {
        return SanitizeMessage(inputStr, _lettersInMessage);
    }

    /// <summary>
    /// Turns square brackets into parentheses and line breaks and tabs into spaces, then cuts the
    /// result to the limit; no replacement changes the length. Example with a limit of 3: a[b], a
    /// newline and c become "a(b) c", which is cut to "a(b".
    /// </summary>
    internal static String SanitizeMessage(String inputStr, int _lettersInMessage1)
    {
        String rstr = inputStr;
        rstr = rstr.Replace("[", "(").Replace("]", ")").Replace('\n', ' ').Replace('\t', ' ').Replace('\r', ' ');

        if (rstr.Length > _lettersInMessage1)
            rstr = rstr.Substring(0, _lettersInMessage1);

        return rstr;
    }

    private void OnGlobalKeyClick(KeyCode key)
    {
        // Backspace closes the window the same way the back button does.
        if (key == KeyCode.Backspace)
            this.OnBackClick();
    }
}
