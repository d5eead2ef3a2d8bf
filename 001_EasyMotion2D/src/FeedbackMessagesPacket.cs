/*
 * A request with no fields to feedback/get_messages/, with models feedback;user.
 */
using UnityEngine;

class FeedbackMessagesPacket : Packet
{
	internal FeedbackMessagesPacket () 
	{
	}

	internal override string GetAddUrl() 
	{
		return "feedback/get_messages/";
	}

	internal override string GetModelName ()
	{
		return "feedback;user";
	}
}
