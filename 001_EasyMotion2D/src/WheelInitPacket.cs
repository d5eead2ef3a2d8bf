/// <summary>
/// Requests fair/init_wheel/ with no fields, expecting a wheel_of_fortune answer model.
/// </summary>
internal class WheelInitPacket : Packet
{
	internal WheelInitPacket() : base()
	{
	}

	internal override string GetAddUrl()
	{
		return "fair/init_wheel/";
	}

	internal override string GetModelName()
	{
		return "wheel_of_fortune";
	}
}
