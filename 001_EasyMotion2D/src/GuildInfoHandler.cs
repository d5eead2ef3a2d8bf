/*
 * Shows one guild's profile. Init either queues a request by guild id, whose reply
 * HandleGetGuildProfile handles, or passes a Guild straight to that handler, which stores it and
 * fills the flag and labels. The leader button fetches the leader's profile once, caches it in
 * guildLeaderInfo and opens the player profile window with it. Later clicks reuse the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GuildInfoHandler : BaseScreenHandler 
{	
    public GuildFlag guildFlag;
	public UILabel labelHeader;
    public UILabel guildDescription;
	public UILabel labelFame;
	public UILabel labelMembersCount;
	public UILabel labelLeaderName;
	
	/// <summary>
	/// Null until the leader profile first arrives; once it is set, the leader button skips the
	/// request.
	/// </summary>
	private CharacterInfo guildLeaderInfo = null;
	private Guild guild;
	
	protected override void Start () 
	{
		base.Start();
	}
	
	internal void Init(int _guildID)
    {
		Packet p = new GetGuildPacket(_guildID);
        ServerHandler.QueuePacket(p, new EventHandler(HandleGetGuildProfile));
    }
	
	internal void Init(Guild guild)
	{
		HandleGetGuildProfile(guild, null);
	}
	
	/***** GET *****/
	private void HandleGetGuildProfile(object sender, EventArgs e)
    {
        // The leader and request buttons read the stored guild, so a profile must have arrived
        // before they are used.
        if (this == null || sender == null) return;
        guild = (Guild)sender;
		
		guildFlag.ApplyFlag(guild.flag);
		labelHeader.text = guild.name;
        guildDescription.text = guild.description; 
		labelFame.text = "[i:i_glory] "+guild.fame;
		labelMembersCount.text = "[i:i_s_members] "+guild.membersCount;
		
		labelLeaderName.text = World.GetPlayerNameColored(guild.creatorName);
    }
	
	private void HandleGetProfile(object sender, EventArgs e)
    {
        // A reply that is not a dictionary is ignored, leaving the cache empty so the next click
        // asks again.
        if (this == null || !(sender is Dictionary<string, object>)) return;
		
		// The bag is created before items are applied; the items come from the whole reply when
		// "user_items" is present.
		guildLeaderInfo = new CharacterInfo(EPoliticalSide.opponent);
		guildLeaderInfo.CreateBag();
		
		var tbl = (Dictionary<string, object>)sender;
		Dictionary<string, object> dicUser = new Dictionary<string, object>();
		if (tbl.ContainsKey("user"))
        {
            dicUser = (Dictionary<string, object>)tbl["user"];
            guildLeaderInfo.ApplyTable(dicUser, false);
        }
		
		if (tbl.ContainsKey("user_items"))
        {
            guildLeaderInfo.ApplyItemsFromServer(tbl);
        }
		
        HandleGetProfile();
    }
	
	private void OnBackClick()
	{
		Destroy(gameObject);
	}
	
	private void OnLiderInfoClick()
	{
		if(guildLeaderInfo != null)
		{
			HandleGetProfile();
			return;
		}
		
		Packet p = new PlayerInfoPacket(guild.creatorId.ToString());       
        ServerHandler.QueuePacket(p, new EventHandler(HandleGetProfile));
	}
	
	private void HandleGetProfile()
    {
		// Opening also stops without notice if the window prefab fails to load or has no
		// UserProfileHandler.
		if(this == null || guildLeaderInfo == null)return;
		
        var obj = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.GetMainPanelName(), true, true);
        if (obj == null) return;

        var userProfileHandler = obj.GetComponent<UserProfileHandler>();
        if (userProfileHandler == null) return;
		
		userProfileHandler.SetPlayer(guildLeaderInfo);
    }
	
	private void OnSendRequestClick()
	{
		Packet p = new SendGuildRequestPacket(guild.id);
        ServerHandler.QueuePacket(p, new EventHandler(HandleRequestMembershipInGuild));
	}
	
	private void HandleRequestMembershipInGuild(object sender, EventArgs e)
	{
		if(this == null || sender == null) return;
		
		if(sender is ServerResponse)
		{
			return;
		}
	}
}
