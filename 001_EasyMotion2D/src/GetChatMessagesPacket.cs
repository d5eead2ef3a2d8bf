/*
 * Requests a chat page to chat/get_messages/ with an is_update type, without a spinner, and reads
 * chat_messages;user.
 */
using UnityEngine;

class GetChatMessagesPacket : Packet
{
	internal GetChatMessagesPacket (int _page, int _updateType) 
	{
		m_form.AddIntField ("is_update", _updateType);
		m_form.AddIntField ("page", _page);
	}

	internal override bool IsSendSpinner ()
	{
		return false;
	}

	internal override string GetAddUrl() 
	{
		return "chat/get_messages/";
	}

	internal override string GetModelName ()
	{
		return "chat_messages;user";
	}
}
