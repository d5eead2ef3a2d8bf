/// <summary>
/// Request sending user_id to guild/kick_user/, with the guild model name.
/// </summary>
internal class KickGuildUserPacket : Packet
{

	internal KickGuildUserPacket(int user_id)
	{
		m_form.AddIntField("user_id", user_id);
	}

	internal override string GetAddUrl()
	{
		return "guild/kick_user/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
