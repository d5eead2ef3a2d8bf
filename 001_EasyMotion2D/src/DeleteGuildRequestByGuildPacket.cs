/// <summary>
/// Request sending guild_id to guild/delete_guild_request/. DeleteGuildRequestByUserPacket shares
/// this route but sends user_id. EventCallAllways returns true.
/// </summary>
internal class DeleteGuildRequestByGuildPacket : Packet
{

	internal DeleteGuildRequestByGuildPacket(int guild_id)
	{
		m_form.AddIntField("guild_id", guild_id);
	}

	internal override bool EventCallAllways()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "guild/delete_guild_request/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
