/// <summary>
/// Guild chat poll that sends from_id to guild_chat/get_new_messages/, with IsSendSpinner returning
/// false. It names the new_guild_messages and user models.
/// </summary>
internal class GetNewGuildMessagesPacket : Packet
{

	internal GetNewGuildMessagesPacket(int from_id)
	{
		m_form.AddIntField("from_id", from_id);
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "guild_chat/get_new_messages/";
	}

	internal override string GetModelName()
	{
		return "new_guild_messages;user";
	}
}
