/// <summary>
/// Request posting a message, plus ServerHandler.ClientVersion as client_version, to
/// feedback/post_message/.
/// </summary>
internal class FeedbackPacket : Packet
{

	internal FeedbackPacket(string message)
	{
		m_form.AddField("message", message);
		m_form.AddField("client_version", ServerHandler.ClientVersion);
	}

	internal override string GetAddUrl()
	{
		return "feedback/post_message/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
