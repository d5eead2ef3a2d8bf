/// <summary>
/// Empty-form request to player/users_in_location/, naming the list and user models.
/// </summary>
internal class UsersInLocationPacket : Packet
{

	internal UsersInLocationPacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "player/users_in_location/";
	}

	internal override string GetModelName()
	{
		return "list;user";
	}
}
