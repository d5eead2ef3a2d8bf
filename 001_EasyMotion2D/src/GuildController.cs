/*
 * Keeps a Guild model in sync with the server and reports results through the delegates the Guild
 * exposes. Each public request builds a packet and queues it with ServerHandler together with a
 * success handler and an error handler. Success handlers write the reply into the guild and call
 * the matching delegate with true or with data. Error handlers call the same delegate with false
 * or null. Upgrades and contributions are checked locally first. When that check fails, they
 * report false without any network call.
 */
using System.Collections;
using System.Collections.Generic;

public class GuildController
{
	/// <summary>
	/// Model shared with the caller; the handlers write into it or invoke its delegates rather than
	/// returning values.
	/// </summary>
	private Guild guild;

	public GuildController(Guild guild)
	{
		this.guild = guild;
	}

	/// <summary>
	/// Fills the guild from a JSON table that has already been received, and fires
	/// onGuildUpdated(true) immediately, without sending a request.
	/// </summary>
	public GuildController(Guild guild, Dictionary<string, object> tbl)
	{
		this.guild = guild;
		parseGuildInfo(tbl);
	}

	/// <summary>
	/// Requests fresh data for guild.id. The method group UpdateGuild passed here binds to the
	/// private (object, EventArgs) overload, which handles the reply.
	/// </summary>
	public void UpdateGuild()
	{
		Packet o = new GetGuildPacket(guild.id);
		ServerHandler.QueuePacket(o, UpdateGuild, OnErrorUpdateGuild);
	}

	/// <summary>
	/// Overwrites every listed guild field from the server table, mapping each snake_case key to
	/// its field, then notifies onGuildUpdated(true).
	/// </summary>
	private void parseGuildInfo(Dictionary<string, object> tbl)
	{
		guild.name = JsonUtils.Parse(tbl, "name", string.Empty);
		guild.description = JsonUtils.Parse(tbl, "description", string.Empty);
		guild.id = JsonUtils.Parse(tbl, "id", 0);
		guild.creatorId = JsonUtils.Parse(tbl, "creator_id", 0);
		guild.membersCount = JsonUtils.Parse(tbl, "members_count", 0);
		guild.maxMembersCount = JsonUtils.Parse(tbl, "members_max_count", 0);
		guild.flag = JsonUtils.Parse(tbl, "flag", string.Empty);
		guild.activeWar = JsonUtils.Parse(tbl, "active_war", false);
		guild.warPointsPerOur = JsonUtils.Parse(tbl, "war_points_per_our", 0);
		guild.warPoints = JsonUtils.Parse(tbl, "war_points", 0);
		guild.is_summon = JsonUtils.Parse(tbl, "is_summon", false);
		guild.barrack_level = JsonUtils.Parse(tbl, "barrack_lvl", 0);
		guild.hq_level = JsonUtils.Parse(tbl, "hq_lvl", 0);
		guild.wall_level = JsonUtils.Parse(tbl, "wall_lvl", 0);
		guild.money1 = JsonUtils.Parse(tbl, "money1", 0);
		guild.money2 = JsonUtils.Parse(tbl, "money2", 0);
		guild.fame = JsonUtils.Parse(tbl, "fame", 0);
		guild.creatorName = JsonUtils.Parse(tbl, "creator_name", string.Empty);
		if (guild.onGuildUpdated != null)
		{
			guild.onGuildUpdated(true);
		}
	}

	/// <summary>
	/// Expects sender to be an ArrayList of tables; the cast throws otherwise. Entries without a
	/// "user" key are skipped, so the result can be shorter than the input list.
	/// </summary>
	public List<GuildMember> ParseMembers(object sender)
	{
		ArrayList arrayList = (ArrayList)sender;
		List<GuildMember> list = new List<GuildMember>();
		foreach (object item in arrayList)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)item;
			if (dictionary.ContainsKey("user"))
			{
				list.Add(GuildMemberController.ParseGuildMember((Dictionary<string, object>)dictionary["user"]));
			}
		}
		return list;
	}

	/// <summary>
	/// Reads the cost row for the building's current level and compares its two price columns with
	/// the guild's money1 and money2. The columns depend on the building: hq uses 3 and 4, while
	/// barrack and wall use 2 and 3. Any other building leaves both costs at 0 and passes. Example:
	/// a barrack at level 2 reads row 2; if column 2 exceeds money1, dialog 227 is shown with level
	/// "3".
	/// </summary>
	private bool CheckPriceForLvlUp(EBuildings building)
	{
		int levelBuilding = guild.GetLevelBuilding(building);
		TableManager.TableData costData = TableManager.GetCostData(building);
		List<string> list = costData.Table[levelBuilding];
		int num = 0;
		int num2 = 0;
		switch (building)
		{
		case EBuildings.guild_barrack:
			num = int.Parse(list[2]);
			num2 = int.Parse(list[3]);
			break;
		case EBuildings.guild_hq:
			num = int.Parse(list[3]);
			num2 = int.Parse(list[4]);
			break;
		case EBuildings.guild_wall:
			num = int.Parse(list[2]);
			num2 = int.Parse(list[3]);
			break;
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		Dictionary<string, string> dictionary2 = dictionary;
		// The pre-increment makes the dialog show the level being bought rather than the current
		// one.
		int num3 = ++levelBuilding;
		dictionary2.Add("level", num3.ToString());
		dictionary.Add("building", World.GetGuildBuildingName(building));
		// money1 is checked before money2, so only one dialog appears even when both are short.
		if (num > guild.money1)
		{
			DialogManager.ShowDialogWindowNGUI(227, dictionary, null);
			return false;
		}
		if (num2 > guild.money2)
		{
			DialogManager.ShowDialogWindowNGUI(228, dictionary, null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Public entry for parsing a table that arrived by some other route; no request is sent.
	/// </summary>
	public void UpdateGuild(Dictionary<string, object> tbl)
	{
		parseGuildInfo(tbl);
	}

	/// <summary>
	/// Success callback for UpdateGuild(). sender must be the reply table; a null sender leaves the
	/// guild untouched and notifies nobody.
	/// </summary>
	private void UpdateGuild(object sender, System.EventArgs e)
	{
		if (this != null && sender != null)
		{
			parseGuildInfo((Dictionary<string, object>)sender);
			if (guild.onGuildUpdated != null)
			{
				guild.onGuildUpdated(true);
			}
		}
	}

	/// <summary>
	/// Notifies false only when the error carries a non-null sender.
	/// </summary>
	private void OnErrorUpdateGuild(object sender, System.EventArgs e)
	{
		if (this != null && sender != null && guild.onGuildUpdated != null)
		{
			guild.onGuildUpdated(false);
		}
	}

	/// <summary>
	/// Fetches the member list. The reply replaces guild.m_GuildMembers as a whole instead of
	/// merging into it.
	/// </summary>
	public void UpdateGuildMembers()
	{
		Packet o = new GuildMembersPacket(guild.id);
		ServerHandler.QueuePacket(o, OnGuildMembersUpdated, OnErrorUpdateGuildMembers);
	}

	private void OnGuildMembersUpdated(object sender, System.EventArgs e)
	{
		if (this != null && sender != null)
		{
			guild.m_GuildMembers = ParseMembers(sender);
			if (guild.onGuildMembersUpdated != null)
			{
				guild.onGuildMembersUpdated(true);
			}
		}
	}

	private void OnErrorUpdateGuildMembers(object sender, System.EventArgs e)
	{
		if (this != null && sender != null && guild.onGuildMembersUpdated != null)
		{
			guild.onGuildMembersUpdated(false);
		}
	}

	/// <summary>
	/// Runs the local price check first. If it fails, CheckPriceForLvlUp has already shown its
	/// dialog, and listeners get false without any request being sent.
	/// </summary>
	public void UpgradeGuildBuilding(EBuildings building)
	{
		if (CheckPriceForLvlUp(building))
		{
			Packet o = new GuildUpgradePacket(building);
			ServerHandler.QueuePacket(o, OnGuildBuildingUpgraded, OnErrorGuildBuildingUpgraded);
		}
		else if (guild.onGuildBuildingUpgraded != null)
		{
			guild.onGuildBuildingUpgraded(false);
		}
	}

	/// <summary>
	/// Reports success without reading sender; guild money and building levels are not changed
	/// here.
	/// </summary>
	private void OnGuildBuildingUpgraded(object sender, System.EventArgs e)
	{
		if (this != null && guild.onGuildBuildingUpgraded != null)
		{
			guild.onGuildBuildingUpgraded(true);
		}
	}

	private void OnErrorGuildBuildingUpgraded(object sender, System.EventArgs e)
	{
		if (this != null && sender != null && guild.onGuildBuildingUpgraded != null)
		{
			guild.onGuildBuildingUpgraded(false);
		}
	}

	/// <summary>
	/// Rejects with onGuildContribute(false), and sends no request, when an amount exceeds the
	/// character's gold or shrooms, or when both amounts are 0. Example: gold 0 and shrooms 5 with
	/// only 3 shrooms owned fails the second check.
	/// </summary>
	public void Contribute(int gold, int shrooms)
	{
		if (gold > World.GetCharacter().GetGold())
		{
			if (guild.onGuildContribute != null)
			{
				guild.onGuildContribute(false);
			}
			return;
		}
		if (shrooms > World.GetCharacter().GetShrooms())
		{
			if (guild.onGuildContribute != null)
			{
				guild.onGuildContribute(false);
			}
			return;
		}
		if (gold == 0 && shrooms == 0)
		{
			if (guild.onGuildContribute != null)
			{
				guild.onGuildContribute(false);
			}
			return;
		}
		Packet o = new GuildPutMoneyPacket(gold, shrooms);
		ServerHandler.QueuePacket(o, OnGuildContribute, OnErrorGuildContribute);
	}

	private void OnGuildContribute(object sender, System.EventArgs e)
	{
		if (this != null && guild.onGuildContribute != null)
		{
			guild.onGuildContribute(true);
		}
	}

	private void OnErrorGuildContribute(object sender, System.EventArgs e)
	{
		if (this != null && guild.onGuildContribute != null)
		{
			guild.onGuildContribute(false);
		}
	}

	public void GetTreasuryIndex()
	{
		Packet o = new TreasuryIndexPacket();
		ServerHandler.QueuePacket(o, OnTreasuryIndex_, OnErrorTreasuryIndex);
	}

	/// <summary>
	/// Builds a TreasuryIndex from the nested last_payment and month_payment tables, each holding a
	/// guildpaymentlog with money1 and money2. Any missing level of nesting leaves that field at
	/// its TreasuryIndex default. Values are unboxed with (int), which throws if they were boxed as
	/// another type; sender must not be null.
	/// </summary>
	private void OnTreasuryIndex_(object sender, System.EventArgs e)
	{
		if (this != null)
		{
			TreasuryIndex treasuryIndex = new TreasuryIndex();
			Dictionary<string, object> dictionary = (Dictionary<string, object>)sender;
			if (dictionary.ContainsKey("last_payment"))
			{
				Dictionary<string, object> dictionary2 = (Dictionary<string, object>)dictionary["last_payment"];
				if (dictionary2.ContainsKey("guildpaymentlog"))
				{
					Dictionary<string, object> dictionary3 = (Dictionary<string, object>)dictionary2["guildpaymentlog"];
					if (dictionary3.ContainsKey("money1"))
					{
						treasuryIndex.lastMoney1 = (int)dictionary3["money1"];
					}
					if (dictionary3.ContainsKey("money2"))
					{
						treasuryIndex.lastMoney2 = (int)dictionary3["money2"];
					}
				}
			}
			if (dictionary.ContainsKey("month_payment"))
			{
				Dictionary<string, object> dictionary4 = (Dictionary<string, object>)dictionary["month_payment"];
				if (dictionary4.ContainsKey("guildpaymentlog"))
				{
					Dictionary<string, object> dictionary5 = (Dictionary<string, object>)dictionary4["guildpaymentlog"];
					if (dictionary5.ContainsKey("money1"))
					{
						treasuryIndex.monthMoney1 = (int)dictionary5["money1"];
					}
					if (dictionary5.ContainsKey("money2"))
					{
						treasuryIndex.monthMoney2 = (int)dictionary5["money2"];
					}
				}
			}
			if (guild.onTreasuryIndex != null)
			{
				guild.onTreasuryIndex(treasuryIndex);
			}
		}
	}

	/// <summary>
	/// Passes null so listeners can tell a failure apart from an empty TreasuryIndex.
	/// </summary>
	private void OnErrorTreasuryIndex(object sender, System.EventArgs e)
	{
		if (this != null && guild.onTreasuryIndex != null)
		{
			guild.onTreasuryIndex(null);
		}
	}

	/// <summary>
	/// period is sent as given. The reply ArrayList goes to onListContribute unparsed, and null is
	/// passed on error.
	/// </summary>
	public void GetListContribute(string period)
	{
		Packet o = new GuildContributionPacket(period);
		ServerHandler.QueuePacket(o, OnListContribute, OnErrorListContribute);
	}

	private void OnListContribute(object sender, System.EventArgs e)
	{
		if (this != null && guild.onListContribute != null)
		{
			guild.onListContribute((ArrayList)sender);
		}
	}

	private void OnErrorListContribute(object sender, System.EventArgs e)
	{
		if (this != null && guild.onListContribute != null)
		{
			guild.onListContribute(null);
		}
	}
}
