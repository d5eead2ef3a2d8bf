/// <summary>
/// Sends the access token to player/set_facebook/ and passes the form to InitForm with the current
/// server URL. The reply model is current_user.
/// </summary>
internal class SetFacebookPacket: Packet
{
	internal SetFacebookPacket(string access_token)
	{
		m_form.AddField("access_token",access_token);
		InitForm(m_form, InitScreen.CurrentServerUrl);
	}

	internal override string GetAddUrl()
	{
		return "player/set_facebook/";
	}

	
	internal override string GetModelName()
	{
		return  "current_user";
	} 
}
