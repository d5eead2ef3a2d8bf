/// <summary>
/// Request sending an id to chat/get_old_messages/, naming the old_messages and user models.
/// </summary>
internal class GetOldMessagesPacket : Packet
{

	internal GetOldMessagesPacket(int id)
	{
		m_form.AddIntField("id", id);
	}

	internal override string GetAddUrl()
	{
		return "chat/get_old_messages/";
	}

	internal override string GetModelName()
	{
		return "old_messages;user";
	}
}
