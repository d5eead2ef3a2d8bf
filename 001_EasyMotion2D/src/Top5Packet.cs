/// <summary>
/// Requests dragon/top5 with the reply model top5. IsOwner returns the given flag, which is false
/// with the parameterless constructor.
/// </summary>
internal class Top5Packet: Packet
{
	private bool m_owner;

	internal Top5Packet(bool owner)
	{
		m_owner = owner;
	}

	internal Top5Packet()
	{
	}

	internal override bool IsOwner()
	{
		return m_owner;
	}

	internal override string GetAddUrl()
	{
		return  "dragon/top5";
	}

	internal override string GetModelName()
	{
		return  "top5";
	} 
}
