/// <summary>
/// Counterpart of AddToIgnorePacket: sends ignored_id to chat/del_from_ignore/ with the same model
/// names.
/// </summary>
internal class RemoveFromIgnorePacket : Packet
{

	internal RemoveFromIgnorePacket(int id)
	{
		m_form.AddIntField("ignored_id", id);
	}

	internal override string GetAddUrl()
	{
		return "chat/del_from_ignore/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
}
