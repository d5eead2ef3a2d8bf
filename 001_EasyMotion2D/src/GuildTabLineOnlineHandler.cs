/*
 * Shows one guild member in an online list. The name is green when the member is online and white
 * otherwise, followed by a rank icon and a gender icon. SetOnline later changes only the online
 * flag and the name colour.
 */
using System;
using UnityEngine;

public class GuildTabLineOnlineHandler : MonoBehaviour
{
	public void Init(int id, string name, bool _isOnline, int _status, string gender)
	{
		this.memberId = id;
		this.memberName = name;
		this.labelName.text = name;
		this.isOnline = _isOnline;
		this.status = (EGuildMemberStatus)_status;
		EGuildMemberStatus eguildMemberStatus = this.status;
		// Leaders and vice leaders get their icon, and plain members lose the status sprite
		// object. Any other status keeps whatever sprite the prefab had.
		if (eguildMemberStatus != EGuildMemberStatus.member)
		{
			if (eguildMemberStatus != EGuildMemberStatus.leader)
			{
				if (eguildMemberStatus == EGuildMemberStatus.viceleader)
				{
					this.statusSprite.spriteName = "guild_ic_vice_lead_on";
				}
			}
			else
			{
				this.statusSprite.spriteName = "guild_ic_lead";
			}
		}
		else
		{
			// Unity's Destroy takes effect at the end of the frame, so disabling the sprite hides
			// it at once.
			UnityEngine.Object.Destroy(this.statusSprite.gameObject);
			this.statusSprite.enabled = false;
		}
		this.labelName.color = (!this.isOnline) ? Color.white : Color.green;
		// Only the exact string "f" selects the female icon; any other value, null included, shows
		// the male icon.
		if (gender == "f")
		{
			this.genderSprite.spriteName = "female_point";
		}
		else
		{
			this.genderSprite.spriteName = "male_point";
		}
	}

	internal void SetOnline(bool _isOnline)
	{
		this.isOnline = _isOnline;
		this.labelName.color = (!this.isOnline) ? Color.white : Color.green;
	}

	private void OnItemClick()
	{
	}

	public UILabel labelName;

	public UISprite statusSprite;

	public UISprite genderSprite;

	internal int memberId;

	internal string memberName = string.Empty;

	internal bool isOnline = false;

	internal EGuildMemberStatus status;
}
