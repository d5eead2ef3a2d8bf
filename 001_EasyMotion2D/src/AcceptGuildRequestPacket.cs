/// <summary>
/// Request that sends a user_id form field to guild/accept_guild_request/ and names the guild
/// model.
/// </summary>
internal class AcceptGuildRequestPacket : Packet
{

	internal AcceptGuildRequestPacket(int id)
	{
		m_form.AddIntField("user_id", id);
	}

	internal override string GetAddUrl()
	{
		return "guild/accept_guild_request/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
