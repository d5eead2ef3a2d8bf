/// <summary>
/// Request posting a chat message_id to chat/ban/. EventCallAllways returns true, and the model
/// names are user and current_user.
/// </summary>
internal class BanChatUserPacket : Packet
{

	internal BanChatUserPacket(int message_id)
	{
		m_form.AddIntField("message_id", message_id);
	}

	internal override bool EventCallAllways()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "chat/ban/";
	}

	internal override string GetModelName()
	{
		return "user;current_user";
	}
}
