/// <summary>
/// Requests one page of the friends list from player/friends/, page 0 by default. EventCallAllways
/// is true, and the model is friends_list.
/// </summary>
internal class FriendsListPacket: Packet
{
	internal FriendsListPacket()
	{
		m_form.AddIntField("page", 0);
	}

	internal FriendsListPacket(int page)
	{
		m_form.AddIntField("page", page);
	}

	internal override bool EventCallAllways()
	{
		return true;
	}

	internal override string GetAddUrl()
	{
		return "player/friends/";
	}



	internal override string GetModelName()
	{
		return  "friends_list";
	} 
	
}
