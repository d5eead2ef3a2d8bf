/// <summary>
/// Requests fair/init_thimbles/ with no fields, expecting an init_thimbles answer.
/// </summary>
internal class ThimblesInitPacket : Packet
{
	internal ThimblesInitPacket() : base()
	{
	}

	internal override string GetAddUrl()
	{
		return "fair/init_thimbles/";
	}

	internal override string GetModelName()
	{
		return "init_thimbles";
	}
}
