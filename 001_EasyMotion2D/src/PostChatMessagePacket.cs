/*
 * Posts a chat message with its page, target id and name to chat/post_message/. The only_post and
 * private flags are sent as 1 only when set and are left out otherwise.
 */
using UnityEngine;

class PostChatMessagePacket : Packet
{
	internal PostChatMessagePacket (int id_to, string name_to, string message, int page, bool only_post, bool _private) 
	{
		m_form.AddIntField ("page", page);
		if(only_post)
			m_form.AddIntField ("only_post", 1);
		m_form.AddIntField ("id_to", id_to); 
		if(_private)
			m_form.AddIntField ("private", 1);
		m_form.AddField ("name_to", name_to);
		m_form.AddField ("message", message);
	}

	internal override string GetAddUrl() 
	{
		return "chat/post_message/";
	}

	internal override string GetModelName ()
	{
		return "chat_messages;user";
	}
}
