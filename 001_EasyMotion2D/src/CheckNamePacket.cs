/// <summary>
/// Request sending a name field to player/check_name/, with the user_exists model name.
/// </summary>
internal class CheckNamePacket : Packet
{

	internal CheckNamePacket(string name)
	{
		m_form.AddField("name", name);
	}

	internal override string GetAddUrl()
	{
		return "player/check_name/";
	}

	internal override string GetModelName()
	{
		return "user_exists";
	}
}
