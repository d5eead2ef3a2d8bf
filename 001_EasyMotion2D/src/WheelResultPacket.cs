/// <summary>
/// Plays the wheel through fair/play_wheel/ without a spinner, expecting a wheel_of_fortune_result
/// answer.
/// </summary>
internal class WheelResultPacket : Packet
{
	internal WheelResultPacket() : base()
	{
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "fair/play_wheel/";
	}

	internal override string GetModelName()
	{
		return "wheel_of_fortune_result";
	}
}
