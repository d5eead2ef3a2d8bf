/// <summary>
/// Request sending a guild id to guild/members/, naming the guild_members model.
/// </summary>
internal class GuildMembersPacket : Packet
{

	internal GuildMembersPacket(int id)
	{
		m_form.AddIntField("id", id);
	}

	internal override string GetAddUrl()
	{
		return "guild/members/";
	}

	internal override string GetModelName()
	{
		return "guild_members";
	}
}
