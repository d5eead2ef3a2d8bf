/*
 * Drives one row of a guild member list in one of two modes. Bind fills the row from a GuildMember
 * for the members list, and LoadContribution fills it from a server dictionary for the
 * contribution list. Start, which must run after either, writes the labels and the status sprite
 * for that mode. The buttons open confirm dialogs whose Yes callbacks queue kick, request-removal
 * and accept packets; the status button sets or removes the vice-leader without a dialog. Replies
 * reach parent objects through SendMessageUpwards. Only the leader keeps delete buttons, and the
 * player's own row is highlighted and never keeps one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberTabLineHandler : MonoBehaviour
{
    internal int userId;
    internal int memberLevel;
    internal string memberName = string.Empty;
    public UILabel labelName;
    public UILabel labelLevel;
    public UISprite statusSprite; //иконка статуса
    public UISprite deleteSprite;
    public UILabel labelGold;
    public UILabel labelShrooms;
    internal EGuildMemberStatus memberStatus;
    enum TabListMode
    {
        invalid,
        contributeList,
        membersList,
    }
    /// <summary>
    /// Stays invalid unless Bind or LoadContribution runs; in that case Start sets only the name
    /// and level.
    /// </summary>
    TabListMode showMemberType = TabListMode.invalid;
    GuildMember member = null;

    public UISlicedSprite bg1;
    public UISlicedSprite bg2;
    public UISlicedSprite bg3;

    /// <summary>
    /// Contribution amounts from "money1" and "money2", shown only in contribution mode.
    /// </summary>
    int gold = 0;
    int shrooms = 0;

    private void Start()
    {
        if(labelName != null)
            labelName.text = memberName;
        if(labelLevel != null)
            labelLevel.text = memberLevel.ToString();
        switch (showMemberType)
        {
            case TabListMode.contributeList:
                if (labelGold != null)
                {
                    labelGold.text = World.GetText(gold, Ecurrency.gold);
                }
                if (labelShrooms != null)
                {
                    labelShrooms.text = World.GetText(shrooms, Ecurrency.shrooms);
                }
                break;
            case TabListMode.membersList:
                if (statusSprite != null && member != null)
                {
                    // When the member has no icon and the viewer is not the leader, only the
                    // UISprite component is destroyed, leaving its GameObject and collider in
                    // place.
                    if (!member.containsStatusIcon)
                    {
                        if (World.CurrentGuild.IAmLeader)
                        {
                            statusSprite.spriteName = "guild_ic_vice_lead_of";
                        }
                        else Destroy(statusSprite);
                    }
                    else
                    {
                        statusSprite.spriteName = member.statusSpriteName;
                    }
                    
                    // The leader's row and the player's own row both get their status collider set
                    // as a trigger.
                    if (member.status == EGuildMemberStatus.leader)
                    {
                        statusSprite.GetComponent<BoxCollider>().isTrigger = true;
                    }
                }
                break;
        }

        // Own-row styling runs before the leader check, and either step may destroy the delete
        // button.
        ActivateMyProfile();
        ActivateDeleteButton();
    }

    private void ActivateDeleteButton()
    {
        if (!World.CurrentGuild.IAmLeader && deleteSprite != null)
        {
            Destroy(deleteSprite.gameObject);
        }
    }

    /// <summary>
    /// Copies the member's fields and keeps the member itself, which Start reads for the status
    /// icon.
    /// </summary>
    internal void Bind(GuildMember guildMember)
    {
        member = guildMember;

        showMemberType = TabListMode.membersList;

        userId = member.id;
        memberName = member.name;
        memberLevel = member.level;
        memberStatus = member.status;
    }

    private void ActivateMyProfile() 
    {
        // Compares the row's user id with the current character, so it works only after Bind or
        // LoadContribution has set userId.
        if (userId == World.GetCharacter().m_UserID_int)
        {
            if (bg1 != null) bg1.spriteName = "c_gre";
            if (bg2 != null) bg2.spriteName = "c_gre";
            if (bg3 != null) bg3.spriteName = "c_gre";

            if (statusSprite != null)
            {
                statusSprite.GetComponent<BoxCollider>().isTrigger = true;
            }

            if(deleteSprite != null)  Destroy(deleteSprite.gameObject);
        }
    }
	
    /// <summary>
    /// Shows or hides the status sprite by status, using the same sprite names that
    /// GuildMember.status sets.
    /// </summary>
    private void Init(EGuildMemberStatus _memberStatus)
    {
        memberStatus = _memberStatus;
        if (statusSprite != null)
        {
            switch (memberStatus)
            {
                case EGuildMemberStatus.member:
                    TransformTools.SetActiveRecursively(statusSprite.gameObject, false);
                    break;
                case EGuildMemberStatus.leader:
                    TransformTools.SetActiveRecursively(statusSprite.gameObject, true);
                    statusSprite.spriteName = "guild_ic_lead";
                    break;
                case EGuildMemberStatus.viceleader:
                    TransformTools.SetActiveRecursively(statusSprite.gameObject, true);
                    statusSprite.spriteName = "guild_ic_vice_lead_on";
                    break;
            }
        }
    }

    private void OnInfoClick()
    {
        Debug.LogWarning("###################  OnInfoClick");
        CharacterInfo.GetPlayerProfile(userId, false, true, true);
    }

    private void OnDeteleClick() //кикнуть из гильдии
    {
        Debug.LogWarning("###################  OnDeteleClick");

        // Each confirm dialog puts memberName into the localized text's &name and passes, through
        // Style, a callback that receives the pressed button.
        var wpp = new WrapWndParams(1880);
        wpp.Caption = Locale.GetText(688); //Внимание!
        wpp.NoticeId = "ib_confirm";
        wpp.Buttons = new ArrayList { EButton.Yes, EButton.No };
        wpp.text = Locale.GetText( 1880 ).Replace("&name", memberName);
        wpp.Style = DeleteMemberFromGuild;
        DialogManager.ShowDialogWindowNGUI(wpp);
    }

    private void OnDeleteRequestClick()
    {
        Debug.LogWarning("###################  OnDeleteRequestClick");

        var wpp = new WrapWndParams(2234);
        wpp.Caption = Locale.GetText(688); //Внимание!
        wpp.NoticeId = "ib_confirm";
        wpp.Buttons = new ArrayList { EButton.Yes, EButton.No };
        wpp.text = Locale.GetText( 2234 ).Replace("&name", memberName);
        wpp.Style = DeleteRequestFromGuild;
        DialogManager.ShowDialogWindowNGUI(wpp);
    }

    /// <summary>
    /// Only Yes queues the request; every answer returns true.
    /// </summary>
    bool DeleteMemberFromGuild(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet p = new KickGuildUserPacket(userId);
            ServerHandler.QueuePacket(p, new System.EventHandler(HandleRemoveMemberFromGuild));
        }
        return true;
    }

    bool DeleteRequestFromGuild(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet p = new DeleteGuildRequestByUserPacket(userId);
            ServerHandler.QueuePacket(p, new System.EventHandler(HandleRemoveRequesFromGuild));
        }
        return true;
    }

    private void OnInviteClick() //принять заявку
    {
        Debug.LogWarning("###################  OnInviteClick");

        var wpp = new WrapWndParams(1879);
        wpp.Caption = Locale.GetText(688); //Внимание!
        wpp.NoticeId = "ib_confirm";
        wpp.Buttons = new ArrayList { EButton.Yes, EButton.No };
        wpp.text = Locale.GetText( 1879 ).Replace("&name", memberName);
        wpp.Style = AcceptOnRequestFromGuildClick;
        DialogManager.ShowDialogWindowNGUI(wpp);
    }

    bool AcceptOnRequestFromGuildClick(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet p = new AcceptGuildRequestPacket(userId);
            ServerHandler.QueuePacket(p, new System.EventHandler(HandleAcceptOnRequestFromGuild));
        }
        return true;
    }

    private void HandleRemoveMemberFromGuild(object sender, System.EventArgs e)
    {
        if (this == null) return;

        // SendMessageUpwards calls the named method on this object and its ancestors; kick and
        // vice-leader replies all ask for UpdateMembersTab.
        SendMessageUpwards("UpdateMembersTab");
    }

    private void HandleAcceptOnRequestFromGuild(object sender, System.EventArgs e)
    {
        if (this == null) return;

        // Accepting a request sends both messages, while removing a request sends only
        // OnGetAcceptOnRequest.
        SendMessageUpwards("OnGetAcceptOnRequest");
        SendMessageUpwards("NeedUpdateMembers");
    }

    private void HandleRemoveRequesFromGuild(object sender, System.EventArgs e)
    {
        if (this == null) return;
        
        SendMessageUpwards("OnGetAcceptOnRequest");
    }

    private void OnStatusClick() //установить основным заместителем
    {
        Debug.LogWarning("###################  OnStatusClick");
        // Shows no dialog. A vice-leader row removes the vice-leader through a packet that carries
        // no user id, and any other row appoints this user; both replies go through
        // HandleRemoveMemberFromGuild.
        if (memberStatus== EGuildMemberStatus.viceleader)
            StatusSelectionDialogCallback(null, EButton.Yes);
        else
            StatusSelectionMemberDialogCallback(null, EButton.Yes);

    }

    bool StatusSelectionMemberDialogCallback(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet p = new SetGuildAlternatePacket(userId);
            ServerHandler.QueuePacket(p, new System.EventHandler(HandleRemoveMemberFromGuild));
        }
        return true;
    }

    bool StatusSelectionDialogCallback(object sender, EButton btn)
    {
        if (btn == EButton.Yes)
        {
            Packet p = new DeleteGuildAlternatePacket();
            ServerHandler.QueuePacket(p, new System.EventHandler(HandleRemoveMemberFromGuild));
        }
        return true;
    }

    /// <summary>
    /// Switches the row to contribution mode. Missing keys leave the earlier values, and the money
    /// values must be boxed ints.
    /// </summary>
    internal void LoadContribution(Dictionary<string, object> tbl)
    {
        showMemberType = TabListMode.contributeList;

        if (tbl.ContainsKey("user_id"))
        {
            userId = (int)tbl["user_id"];
        }
        if (tbl.ContainsKey("user_name"))
        {
            memberName = tbl["user_name"].ToString();
        }

        if (tbl.ContainsKey("money1"))
        {
            gold = (int)tbl["money1"];
        }

        if (tbl.ContainsKey("money2"))
        {
            shrooms = (int)tbl["money2"];
        }
    }
}
