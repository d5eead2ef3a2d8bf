/// <summary>
/// Posts a Tango access token to "player/tango_user_exists/" and names the reply model
/// "user_exists".
/// </summary>
internal class TangoUserExistsPacket : Packet
{
	internal TangoUserExistsPacket(global::System.String tangoAccessToken)
	{
		m_form.AddField("tango_access_token", tangoAccessToken);
	}

	internal override global::System.String GetAddUrl()
	{
		return "player/tango_user_exists/";
	}

	internal override global::System.String GetModelName()
	{
		return "user_exists";
	}
}
