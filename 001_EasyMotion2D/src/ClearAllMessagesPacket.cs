/// <summary>
/// Field-less request to chat/clear_all_messages that turns on IsSendSpinner and names
/// current_user.
/// </summary>
internal class ClearAllMessagesPacket : Packet
{

	internal override bool IsSendSpinner()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "chat/clear_all_messages";
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
