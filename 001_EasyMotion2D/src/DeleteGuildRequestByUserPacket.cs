/// <summary>
/// Request sending user_id to guild/delete_guild_request/, the route
/// DeleteGuildRequestByGuildPacket reaches with guild_id. EventCallAllways returns true.
/// </summary>
internal class DeleteGuildRequestByUserPacket : Packet
{

	internal DeleteGuildRequestByUserPacket(int id)
	{
		m_form.AddIntField("user_id", id);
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
