/// <summary>
/// Requests player/mansion/ without the spinner. An id field is sent only when a user id is given.
/// The reply models are userbuildings and mansion.
/// </summary>
internal class MansionPacket: Packet
{
	internal MansionPacket()
	{
	}

	internal MansionPacket(string userID)
	{
		m_form.AddField("id", userID);
	}

	internal override string GetAddUrl()
	{
		return "player/mansion/";
	}

	internal override string GetModelName()
	{
		return "userbuildings;mansion";
	}

	internal override bool IsSendSpinner()
	{
		return false;
	}
}
