/// <summary>
/// Request posting ignored_id to chat/add_to_ignore/, with model names current_user and user.
/// </summary>
internal class AddToIgnorePacket : Packet
{

	internal AddToIgnorePacket(int id)
	{
		m_form.AddIntField("ignored_id", id);
	}

	internal override string GetAddUrl()
	{
		return "chat/add_to_ignore/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
