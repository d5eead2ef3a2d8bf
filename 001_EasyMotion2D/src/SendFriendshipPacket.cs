/*
 * Sends a friendship request to player/send_friendship/. An id of -1 ("-1" in the string overload)
 * sends the name as to_name; any other id is sent as to.
 */
using UnityEngine;

class SendFriendshipPacket : Packet
{
	internal SendFriendshipPacket (int id, string name) 
	{
		if(id == -1)
			m_form.AddField ("to_name", name);
		else
			m_form.AddIntField ("to", id);
	}

	internal SendFriendshipPacket (string id, string name) 
	{
		if(id == "-1")
			m_form.AddField ("to_name", name);
		else
			m_form.AddField ("to", id);
	}

	internal override string GetAddUrl() 
	{
		return "player/send_friendship/";
	}

	internal override string GetModelName ()
	{
		return "current_user";
	}
}
