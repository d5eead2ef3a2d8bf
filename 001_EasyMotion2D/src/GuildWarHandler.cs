/*
 * Runs the guild war screen with a members tab and a battle tab. The chosen tab is stored in the
 * static selectedTab, so the next Start reopens it. The members tab asks the guild to update its
 * members. OnGuildMembersUpdated then fills the members table and, through OnBattleReady, the
 * opponents table from the same member list. Both tables reuse any row whose name matches a member
 * id. The battle tab fills the war summary labels, and the chat button loads the chat panel once
 * and later reactivates it.
 */
using System;
using UnityEngine;

public class GuildWarHandler : MonoBehaviour
{
	private void Start()
	{
		this.m_MyGuild = World.CurrentGuild;
		this.m_MyGuild.onGuildMembersUpdated += new Action<bool>(this.OnGuildMembersUpdated);
		this.memGuildName.text = this.m_MyGuild.name;
		this.memFlag.ApplyFlag(this.m_MyGuild.flag);
		this.tableMembers.repositionNow = true;
		this.tableOpponents.repositionNow = true;
		// Both row templates are moved to this object's parent and hidden, so they stay out of the
		// tables and serve only as clone sources.
		this.memLineBlank.parent = base.transform.parent;
		TransformTools.SetActiveRecursively(this.memLineBlank.gameObject, false);
		this.oppLineBlank.parent = base.transform.parent;
		TransformTools.SetActiveRecursively(this.oppLineBlank.gameObject, false);
		this.SetTabs(GuildWarHandler.selectedTab);
		this.OnTabClick(GuildWarHandler.selectedTab);
	}

	private void OnEnable()
	{
	}

	private void SetTabs(int id)
	{
		// Only null is checked, so id must be a valid index into tabsButtons.
		if (this.tabsButtons != null)
		{
			this.tabsButtons[id].isSelected = true;
		}
	}

	private void OnTabClick(int id)
	{
		GuildWarHandler.selectedTab = id;
		NGUITools.SetActiveTransform(this.windows, id);
		switch (id)
		{
		case 0:
			this.GetMembers();
			break;
		case 1:
			this.GetBattle();
			break;
		}
	}

	private void GetMembers()
	{
		World.CurrentGuild.UpdateMembers();
	}

	private void OnGuildMembersUpdated(bool result)
	{
		if (this == null || !result)
		{
			return;
		}
		GuildMemberWarLineHandler guildMemberWarLineHandler = null;
		foreach (GuildMember guildMember in World.CurrentGuild.m_GuildMembers)
		{
			guildMember.life = UnityEngine.Random.Range(0, 100);
			// Each row is named by member id, so repeated updates find the existing row and call
			// Init on it again. Rows for members who left the list are not removed.
			Transform transform = this.tableMembers.transform.FindChild(guildMember.id.ToString());
			if (transform == null)
			{
				Transform transform2 = (UnityEngine.Object.Instantiate(this.memLineBlank.gameObject) as GameObject).transform;
				transform2.name = guildMember.id.ToString();
				transform2.parent = this.tableMembers.transform;
				transform2.localPosition = Vector2.zero;
				transform2.localScale = Vector3.one;
				guildMemberWarLineHandler = transform2.GetComponent<GuildMemberWarLineHandler>();
				guildMemberWarLineHandler.Init(guildMember, false);
			}
			else
			{
				guildMemberWarLineHandler = transform.GetComponent<GuildMemberWarLineHandler>();
				guildMemberWarLineHandler.Init(guildMember, false);
			}
		}
		this.tableMembers.Reposition(true);
		// The opponents table is rebuilt right after the members table, from the same guild member
		// list.
		this.OnBattleReady(null, null);
	}

	private void OnBattleReady(object sender, EventArgs e)
	{
		GuildMemberWarLineHandler guildMemberWarLineHandler = null;
		int num = 0;
		foreach (GuildMember guildMember in World.CurrentGuild.m_GuildMembers)
		{
			guildMember.life = UnityEngine.Random.Range(0, 100);
			if (Mathf.IsPowerOfTwo(num))
			{
				guildMember.extraFlags = UnityEngine.Random.Range(0, 300);
			}
			// Opponent rows are matched by id the same way, but Init gets true, which allows the
			// potion timer on positive extraFlags.
			Transform transform = this.tableOpponents.transform.FindChild(guildMember.id.ToString());
			if (transform == null)
			{
				Transform transform2 = (UnityEngine.Object.Instantiate(this.oppLineBlank.gameObject) as GameObject).transform;
				transform2.name = guildMember.id.ToString();
				transform2.parent = this.tableOpponents.transform;
				transform2.localPosition = Vector2.zero;
				transform2.localScale = Vector3.one;
				guildMemberWarLineHandler = transform2.GetComponent<GuildMemberWarLineHandler>();
				guildMemberWarLineHandler.Init(guildMember, true);
			}
			else
			{
				guildMemberWarLineHandler = transform.GetComponent<GuildMemberWarLineHandler>();
				guildMemberWarLineHandler.Init(guildMember, true);
			}
			num++;
		}
		this.tableOpponents.Reposition(true);
	}

	private void GetBattle()
	{
		this.OnBattleCount(null, null);
	}

	private void OnBattleCount(object sender, EventArgs e)
	{
		// Returns early when Unity reports this component as destroyed.
		if (this == null)
		{
			return;
		}
		this.labelWarInfo1Win.text = Locale.GetText(2261).Replace("&value1", "10").Replace("&value2", "10");
		this.labelWarInfoLose.text = Locale.GetText(2262).Replace("&value1", "15").Replace("&value2", "15");
		this.labelHealthMy.text = "15200";
		this.labelHeroesMy.text = "2560";
		this.labelHealthOpp.text = "5";
		this.labelHeroesOpp.text = "3";
	}

	private void OnChatClick()
	{
		// The first click loads the chat panel and keeps a reference to it. Later clicks
		// reactivate that panel and call Init on its GuildChatHandler.
		if (this.guildChat == null)
		{
			this.guildChat = World.LoadGuiObjectWithSnap("GUIGuildChat", PanelNames.GetCurrentScreen(), true, true);
		}
		else
		{
			TransformTools.SetActiveRecursively(this.guildChat, true);
			this.guildChat.GetComponentInChildren<GuildChatHandler>().Init();
		}
	}

	private void OnNewsClick()
	{
	}

	private void OnDestroy()
	{
		// m_MyGuild is assigned only in Start, so it is null when the object is destroyed before
		// Start ran.
		if (this.m_MyGuild != null)
		{
			this.m_MyGuild.onGuildMembersUpdated -= new Action<bool>(this.OnGuildMembersUpdated);
		}
	}

	public Transform[] windows;

	public UITabButton[] tabsButtons;

	public Transform memLineBlank;

	public Transform oppLineBlank;

	public UITableChat tableMembers;

	public UITableChat tableOpponents;

	public UILabel memGuildName;

	public UILabel oppGuildName;

	public GuildFlag memFlag;

	public GuildFlag oppFlag;

	public UILabel labelWarInfo1Win;

	public UILabel labelWarInfoLose;

	public UILabel labelTimerRound;

	public UILabel labelTimerWar;

	public UILabel labelHealthMy;

	public UILabel labelHeroesMy;

	public UILabel labelHealthOpp;

	public UILabel labelHeroesOpp;

	private Guild m_MyGuild;

	/// <summary>
	/// Static, so the last chosen tab outlives this screen instance and is restored by the next
	/// Start.
	/// </summary>
	internal static int selectedTab = 0;

	private GameObject guildChat;
}
