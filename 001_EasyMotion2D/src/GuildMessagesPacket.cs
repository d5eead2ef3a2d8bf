/// <summary>
/// Paged guild chat request that sends page to guild_chat/get_messages/, naming guild_message_list
/// and user.
/// </summary>
internal class GuildMessagesPacket : Packet
{

	internal GuildMessagesPacket(int page)
	{
		m_form.AddIntField("page", page);
	}

	internal override string GetAddUrl()
	{
		return "guild_chat/get_messages/";
	}

	internal override string GetModelName()
	{
		return "guild_message_list;user";
	}
}
