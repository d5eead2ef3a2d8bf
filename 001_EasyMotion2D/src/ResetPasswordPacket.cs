/*
 * Posts the mail and ServerHandler's package name to player/reset_password/, reading sent.
 */
using UnityEngine;

class ResetPasswordPacket : Packet
{
	internal ResetPasswordPacket (string mail)
	{
		m_form.AddField ("mail", mail);
		m_form.AddField ("packagename",  ServerHandler.GetPackageName());
	}

	internal override string GetAddUrl() 
	{
		return "player/reset_password/";
	}

	internal override string GetModelName ()
	{
		return "sent";
	}
}
