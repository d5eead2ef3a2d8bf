/*
 * Posts the given access token as tango_access_token to player/set_tango_id/. The reply model is
 * tango_success.
 */
using UnityEngine;
internal class SetTangoIdPacket: Packet
{
	internal SetTangoIdPacket(string tangoAccessToken)
	{
		m_form.AddField("tango_access_token",tangoAccessToken);
	}

	internal override string GetAddUrl()
	{
		return "player/set_tango_id/";
	}

	internal override string GetModelName()
	{
		return  "tango_success";
	}
}
