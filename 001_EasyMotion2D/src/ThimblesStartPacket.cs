/// <summary>
/// Starts a thimbles game: sends the bet as money1 to fair/start_thimbles, with no spinner,
/// expecting start_thimbles.
/// </summary>
internal class ThimblesStartPacket : Packet
{
	internal ThimblesStartPacket(int bet) : base()
	{
		this.m_form.AddIntField("money1", bet);
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "fair/start_thimbles";
	}

	internal override string GetModelName()
	{
		return "start_thimbles";
	}
}
