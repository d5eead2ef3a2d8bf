/// <summary>
/// Requests shrooms_cave/alchemy/ with no fields, expecting an alchemy answer model.
/// </summary>
internal class AlchemyPacket : Packet
{
	internal AlchemyPacket() : base()
	{
	}

	internal override string GetAddUrl()
	{
		return "shrooms_cave/alchemy/";
	}

	internal override string GetModelName()
	{
		return "alchemy";
	}
}
