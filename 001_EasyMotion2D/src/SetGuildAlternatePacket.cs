/// <summary>
/// Request sending the user id in the field named id to guild/set_alternate/, model guild.
/// </summary>
internal class SetGuildAlternatePacket : Packet
{

	internal SetGuildAlternatePacket(int user_id)
	{
		m_form.AddIntField("id", user_id);
	}

	internal override string GetAddUrl()
	{
		return "guild/set_alternate/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
