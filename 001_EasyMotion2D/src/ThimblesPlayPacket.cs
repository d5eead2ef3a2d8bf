/// <summary>
/// Sends the chosen shell as position to fair/play_thimbles/, without a spinner, expecting a
/// play_thimbles answer model.
/// </summary>
internal class ThimblesPlayPacket : Packet
{
	internal ThimblesPlayPacket(int selectedShell) : base()
	{
		this.m_form.AddIntField("position", selectedShell);
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "fair/play_thimbles/";
	}

	internal override string GetModelName()
	{
		return "play_thimbles";
	}
}
