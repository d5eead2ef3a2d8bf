/// <summary>
/// Request putting the given id in the with field for player/delete_friendship/, model name
/// current_user.
/// </summary>
internal class DeleteFriendshipPacket : Packet
{

	internal DeleteFriendshipPacket(int id)
	{
		m_form.AddIntField("with", id);
	}

	internal override string GetAddUrl()
	{
		return "player/delete_friendship/";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
