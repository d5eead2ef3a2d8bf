/*
 * Posts invite_code to player/set_referal/ and names guild as the model to read.
 */
using UnityEngine;

class SetReferralPacket : Packet
{
	internal SetReferralPacket (string invite_code) 
	{
		m_form.AddField ("invite_code", invite_code);
	}

	internal override string GetAddUrl() 
	{
		return "player/set_referal/";
	}

	internal override string GetModelName ()
	{
		return "guild";
	}
}
