/// <summary>
/// Request with an empty form aimed at guild/delete_alternate/, naming the guild model.
/// </summary>
internal class DeleteGuildAlternatePacket : Packet
{

	internal DeleteGuildAlternatePacket()
	{
	}

	internal override string GetAddUrl()
	{
		return "guild/delete_alternate/";
	}

	internal override string GetModelName()
	{
		return "guild";
	}
}
