/*
 * Drives one row of a friends list. Init stores the friend record, and Start then builds one of
 * two layouts: a messenger layout (an invite button for friends with no game account, or a message
 * button for those with one) or the ordinary game-friend layout. Start destroys whichever buttons
 * its layout does not use. UIButtonMessage routes clicks to the handlers below, which open dialogs
 * or queue server packets. Delete, confirm and add-friend replies all fire the static
 * onChangeCallBack, and friend events go out through onGetFriendsEventsCallBack.
 */
using System.Collections;
using GUIJalrizo;

using UnityEngine;

/// <summary>
/// Control GUIInfoBoardFriendEn object
/// </summary>
public class InfoboardFriendHandler : MonoBehaviour
{
    /// <summary>
    /// delegate function
    /// </summary>
    public static System.EventHandler onChangeCallBack;
    /// <summary>
    /// Static, so every row shares both events. onChangeCallBack is raised with null sender and
    /// args, while this one receives a FriendEvents object as its sender.
    /// </summary>
    public static System.EventHandler onGetFriendsEventsCallBack;

    public UITexture avatar;
    public UITexture social_icon;

    public UISprite Background;
    public UISprite InfSprite;
    public UISprite MsgSprite;
    public UISprite DelSprite;
    public UISprite EvntSprite;

    public UILabel nameLabel;
    public UILabel descrLabel;

    public UIButtonColored buttonSocialInvite;

    /// <summary>
    /// Player Id
    /// </summary>
    public string id = "0";
    /// <summary>
    /// this friend is confirmed
    /// </summary>
    public bool isConfirmed = true;

    /// <summary>
    /// Assigned only by Init and null until then; only the two messenger handlers guard against
    /// null.
    /// </summary>
    private Friend friend;

    internal void Init(Friend _friend)
    {
        friend = _friend;

        // For a pending friendship the events button is tinted gray and its collider is switched
        // to trigger mode. These are the only changes Init makes beyond storing the friend.
        if (!friend.confirmedFriendship)
        {
            EvntSprite.color = Color.gray;
            EvntSprite.GetComponent<BoxCollider>().isTrigger = true;
        }
    }

    void Start()
    {
        // Init must run before Start, because friend is dereferenced here without a null check. Only
        // a social-messenger friend who is also my friend gets the social layout, and only when
        // that messenger is switched on.
        if (friend.socialType == ESocialType.tango && World.UseTango && friend.isMyFriend)
        {
            avatar.SetTexture(friend.socialAvatar);
            social_icon.TextureName = "tango_small";

            // An empty gameId means the friend has no game account, so the row offers an invite
            // instead of the normal buttons.
            if (friend.gameId == string.Empty)
            {
                ShowButtons(true);

                bool isEnabled = true;

                // Invite is enabled only if every platform the friend lists is in
                // GameSettings.tangoPlatforms. For example, game {ios, android} with friend {ios}
                // stays enabled, while friend {ios, pc} is disabled because pc is missing. A
                // friend listing more entries than the game fails the count check at once. An
                // empty friend list leaves it enabled.
                if (GameSettings.tangoPlatforms.Count >= friend.tangoSupportedPlatforms.Count)
                {
                    foreach (string s in friend.tangoSupportedPlatforms)
                    {
                        if (!GameSettings.tangoPlatforms.Contains(s))
                        {
                            isEnabled = false;
                        }
                    }
                }
                else
                {
                    isEnabled = false;
                }

                buttonSocialInvite.SetEnable(isEnabled);
                nameLabel.text = "[ffffff]" + friend.socialName + "[-]";
                buttonSocialInvite.GetComponent<UIButtonMessage>().target = gameObject;
                buttonSocialInvite.GetComponent<UIButtonMessage>().functionName = "OnTangoInviteClick";
            }
            else
            {
                ShowButtons(false);

                // DelSprite is reused as the messenger message button. ShowButtons(false) destroys
                // only the invite button, so the other four sprites remain.
                DelSprite.spriteName = "inf_tango";
                DelSprite.GetComponent<UIButtonMessage>().target = gameObject;
                DelSprite.GetComponent<UIButtonMessage>().functionName = "OnTangoMessageClick";

                // In the invite branch id is never set and keeps its default "0".
                id = friend.gameId;

                nameLabel.text = friend.gameName + "\n[ffffff]" + friend.socialName + "[-]";
                descrLabel.text = World.GetRaceName(friend.race) + "\n" + Locale.GetText(Keys.level) + " " + friend.level;
            }
        }
        else
        {
            Destroy(social_icon.gameObject);
            ShowButtons(false);

            // A pending request gets a green frame and an "add" icon on MsgSprite. Clicking
            // MsgSprite then confirms the friendship instead of opening chat.
            if (!friend.confirmedFriendship)
            {
                Background.spriteName = "win_frame_green";
            }

            if (!friend.confirmedFriendship)
            {
                MsgSprite.spriteName = "inf_add";
            }

            // Only this branch sets isConfirmed; the messenger layout keeps the default true.
            isConfirmed = friend.confirmedFriendship;
            id = friend.gameId;
            avatar.TextureName = friend.gameAvatar;
            nameLabel.text = friend.gameName;
            descrLabel.text = World.GetRaceName(friend.race) + "\n" + Locale.GetText(Keys.level) + " " + friend.level;
        }
    }

    /// <summary>
    /// true keeps only the invite button, destroying the four toolbar sprites. false does the
    /// reverse.
    /// </summary>
    private void ShowButtons(bool show)
    {
        if (show)
        {
            Destroy(MsgSprite.gameObject);
            Destroy(InfSprite.gameObject);
            Destroy(EvntSprite.gameObject);
            Destroy(DelSprite.gameObject);
        }
        else
        {
            Destroy(buttonSocialInvite.gameObject);
        }
    }

    /// <summary>
    /// on click On Remove Friend (Delete) Button On ToolBar
    /// </summary>
    void OnClickFriendDel(GameObject sender)
    {
        // In the messenger layout this text holds the game name, a newline and the color-tagged
        // social name.
        string NickName = nameLabel.text;

        string txt = Locale.GetText(Keys.ib_confirm_friend_del);
        txt = txt.Replace("&name", ColorManager.GetColorHTML(EColor.playerName) + NickName + "[-]");

        // Style is the callback run with the pressed button; OnConfirmFriendDel returns true for
        // both Yes and No.
        WrapWndParams WParam = new WrapWndParams
        {
            NoticeId = "ib_confirm",
            Caption = Locale.GetText(Keys.ib_confirm_friend_del_title),
            text = txt,
            sound = EDialogSound.ui_message,
            WindowId = (int)Keys.ib_confirm_friend_del,
            Style = OnConfirmFriendDel,
            Buttons = new ArrayList { EButton.Yes, EButton.No }
        };

        DialogManager.ShowDialogWindowNGUI(WParam);
    }

    /// <summary>
    /// confirm the friend delete
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="btn">Button Id</param>
    /// <returns>bool</returns>
    bool OnConfirmFriendDel(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            // int.Parse throws if id is not numeric.
            Packet packetSend = new DeleteFriendshipPacket(int.Parse(id));
            // DeleFriend runs when the server replies, triggering a list refresh.
            ServerHandler.QueuePacket(packetSend, DeleFriend);
        }

        return true;
    }

    /// <summary>
    /// Notify about a change of the friend list
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void DeleFriend(object sender, System.EventArgs e)
    {
        if (onChangeCallBack != null)
            onChangeCallBack(null, null);
    }

    //--------------------------------------------
    //  Get Friends Information
    //--------------------------------------------
    void OnClickFriendInfo()
    {
        // If the prefab or its handler cannot be obtained, the click silently does nothing.
        GameObject dlgProfile = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.PlayerProfile(), true, true);
        if (dlgProfile == null)
        {
            return;
        }

        UserProfileHandler eh = dlgProfile.GetComponent<UserProfileHandler>();
        if (eh == null)
        {
            return;
        }

        eh.RequestProfile(int.Parse(id), false, false, false);
    }

    //--------------------------------------------
    //  Friend Chatting Message
    //--------------------------------------------
    void OnClickFriendMsg()
    {
        // A confirmed friend opens chat. A pending one instead sends a confirmation packet whose
        // reply triggers the same refresh as a delete.
        if (isConfirmed)
        {
            GameObject dlg = World.LoadGuiObjectWithSnap("GUIInterface/GUIChatMessage", PanelNames.ChatMessage(), true, true);
            if (dlg == null)
            {
                return;
            }

            GUIChatMessageHandler chat = dlg.GetComponent<GUIChatMessageHandler>();

            if (chat == null)
            {
                return;
            }

            chat.Init(int.Parse(id), nameLabel.text, true);
        }
        else
        {
            Packet packetAccepted = new ConfirmFriendshipPacket(int.Parse(id));
            ServerHandler.QueuePacket(packetAccepted, DeleFriend);
        }
    }

    //--------------------------------------------
    //  Add Friends
    //--------------------------------------------
    void OnAddFriendClick()
    {
        GameObject dlg = World.LoadGuiObjectWithSnap("GUIInterface/GUIAddFriends", PanelNames.AddFriends(), true, true);
        if (dlg == null)
        {
            return;
        }

        NewFriendHandler gh = dlg.GetComponent<NewFriendHandler>();
        if (gh == null)
        {
            return;
        }

        // Passing DeleFriend means a successful add also raises onChangeCallBack.
        gh.Init(new ElementBase.ClickEventDelegate(DeleFriend));
    }

    //--------------------------------------------
    //  Get Friends Events Information
    //--------------------------------------------
    void OnClickFriendEvents()
    {
        // Unlike the other packets, this one is given id as a string, without parsing.
        Packet packetFriendSimple = new FriendEventsPacket(id);
        ServerHandler.QueuePacket(packetFriendSimple, OnFriendEventsReceived);
    }

    private void OnFriendEventsReceived(object sender, System.EventArgs e)
    {
        // Unity's overloaded equality reports a destroyed component as null. The reply may arrive
        // after this row has been destroyed.
        if (this == null)
            return;

        // Combines the server reply, passed as sender, with this row's friend.
        FriendEvents fe = new FriendEvents(sender, friend);

        if (onGetFriendsEventsCallBack != null)
        {
            onGetFriendsEventsCallBack(fe, null);
        }
    }

    private void OnTangoMessageClick()
    {
        if (friend != null)
            friend.OpenTangoMessage();
    }

    private void OnTangoInviteClick()
    {
        if (friend != null)
        {
            friend.InviteOnTango();
            // Disabling the button stops the same row from sending a second invite.
            buttonSocialInvite.SetEnable(false);
        }
    }
}
