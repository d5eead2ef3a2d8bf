/// <summary>
/// Posts an iOS purchase receipt in the data field to dealer/buy_shrooms_ios/. The reply model is
/// current_user.
/// </summary>
internal class BuyShroomsIosPacket: Packet
{
	internal BuyShroomsIosPacket(string receipt)
	{
		m_form.AddField("data",receipt);
	}
	
	internal override string GetAddUrl()
	{
		return "dealer/buy_shrooms_ios/";
	}
	
	internal override string GetModelName()
	{
		return  "current_user";
	} 
}
