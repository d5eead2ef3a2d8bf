/*
 * Posts the friend's id as the "with" field to player/delete_friendship/, with model current_user.
 */
using UnityEngine;

class DeleteFriendshipPacket2 : Packet
{
	internal DeleteFriendshipPacket2 (int id) 
	{
		m_form.AddIntField ("with", id);
	}

	internal override string GetAddUrl() 
	{
		return "player/delete_friendship/";
	}

	internal override string GetModelName ()
	{
		return "current_user";
	}
}
