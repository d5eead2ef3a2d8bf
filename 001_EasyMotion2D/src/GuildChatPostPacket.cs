/// <summary>
/// Posts a guild chat message to guild_chat/post_message/. The second constructor also sends a to
/// field with the target id, while the first sends only the message.
/// </summary>
internal class GuildChatPostPacket : Packet
{

	internal GuildChatPostPacket(string message)
	{
		m_form.AddField("message", message);
	}

	internal GuildChatPostPacket(int id_to, string message)
	{
		m_form.AddIntField("to", id_to);
		m_form.AddField("message", message);
	}

	internal override string GetAddUrl()
	{
		return "guild_chat/post_message/";
	}

	internal override string GetModelName()
	{
		return "chat_messages;user";
	}
}
