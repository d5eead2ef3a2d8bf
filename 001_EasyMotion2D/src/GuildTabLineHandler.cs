/*
 * Shows one guild in a guild list. Start copies fields that were set before it runs (name, flag,
 * fame, ratings, member count and position) into whichever labels are assigned. When the player
 * belongs to a guild, Start also picks the union icon, sets the request icon, and switches the row
 * of the player's own guild to "c_gre" backgrounds. The request icon depends on isRequestable and
 * pendingExit. A send-request click queues either a delete packet or a send packet by pendingExit,
 * with requestCallback as the callback.
 */
using System;
using UnityEngine;

public class GuildTabLineHandler : MonoBehaviour
{
	private void Start()
	{
		// These fields are read only here, so changing them after Start does not update the
		// labels; only PendingExit refreshes anything later.
		if (this.guildFlad != null)
		{
			this.guildFlad.ApplyFlag(this.flag);
		}
		if (this.labelName != null)
		{
			this.labelName.text = this.guildName;
		}
		if (this.labelFame != null)
		{
			this.labelFame.text = this.fame.ToString();
		}
		if (this.labelRating1 != null)
		{
			this.labelRating1.text = this.ratingText1;
		}
		if (this.labelRating2 != null)
		{
			this.labelRating2.text = this.ratingText2;
		}
		if (this.labelMembers != null)
		{
			// For example, 12 members out of 20 shows "12/20".
			this.labelMembers.text = this.memberCount.ToString() + "/" + this.maxMembers.ToString();
		}
		if (this.labelPosition != null)
		{
			this.labelPosition.text = this.position.ToString();
		}
		if (World.CurrentGuild != null)
		{
			if (this.spriteUnion != null)
			{
				// The "_of" sprite is used when this row is the guild stored as the current
				// guild's m_FriendGuildId; every other row gets "_on".
				if (this.guildId == World.CurrentGuild.m_FriendGuildId)
				{
					this.spriteUnion.spriteName = "guild_ic_uni_of";
				}
				else
				{
					this.spriteUnion.spriteName = "guild_ic_uni_on";
				}
			}
			this.RefreshRequestIcon();
			this.UpdateBackground(World.CurrentGuild.id);
		}
	}

	private void UpdateBackground(int gid)
	{
		if (gid == this.guildId)
		{
			if (this.bg1 != null)
			{
				this.bg1.spriteName = "c_gre";
			}
			if (this.bg2 != null)
			{
				this.bg2.spriteName = "c_gre";
			}
			if (this.bg3 != null)
			{
				this.bg3.spriteName = "c_gre";
			}
			if (this.bg4 != null)
			{
				this.bg4.spriteName = "c_gre";
			}
		}
	}

	internal void RefreshRequestIcon()
	{
		if (this.spriteRequest != null)
		{
			if (this.isRequestable)
			{
				this.spriteRequest.spriteName = this.pendingExit ? "guild_ic_exit" : "guild_ic_anwen";
			}
			else
			{
				this.spriteRequest.spriteName = "guild_ic_anwen";
				// In the non-requestable state the collider becomes a trigger and the sprite turns
				// gray. The requestable branch does not reset the collider or the colour.
				this.spriteRequest.GetComponent<BoxCollider>().isTrigger = true;
				this.spriteRequest.color = Color.gray;
			}
		}
	}

	private void UpdateUnion()
	{
	}

	private void OnUniClick()
	{
	}

	private void OnWarStatusClick()
	{
	}

	private void OnInfoClick()
	{
		GuildInfoLoader.ShowGuildInfo(this.guildId);
	}

	private void OnSendRequestClick()
	{
		// This method leaves pendingExit unchanged; only the PendingExit setter changes the flag
		// and the icon.
		if (this.PendingExit)
		{
			Packet packet = new DeleteGuildRequestByGuildPacket(this.guildId);
			ServerHandler.QueuePacket(packet, this.requestCallback);
		}
		else
		{
			Packet packet2 = new SendGuildRequestPacket(this.guildId);
			ServerHandler.QueuePacket(packet2, this.requestCallback);
		}
	}

	/// <summary>
	/// The setter refreshes the request icon, so assigning it keeps the icon in step with the flag.
	/// </summary>
	internal bool PendingExit
	{
		get
		{
			return this.pendingExit;
		}
		set
		{
			this.pendingExit = value;
			this.RefreshRequestIcon();
		}
	}

	public UILabel labelName;

	public GuildFlag guildFlad;

	public UILabel labelFame;

	public UILabel labelMembers;

	public UILabel labelPosition;

	public UISprite spriteRequest;

	public UISprite spriteUnion;

	public UILabel labelRating1;

	public UILabel labelRating2;

	internal int guildId = 0;

	internal string guildName = string.Empty;

	internal string flag = string.Empty;

	internal int memberCount = 0;

	internal int maxMembers = 0;

	internal bool isRequestable = false;

	internal int fame = 0;

	internal int position = 0;

	private bool pendingExit = false;

	internal string ratingText1 = string.Empty;

	internal string ratingText2 = string.Empty;

	internal EventHandler requestCallback;

	public UISlicedSprite bg1;

	public UISlicedSprite bg2;

	public UISlicedSprite bg3;

	public UISlicedSprite bg4;
}
