/// <summary>
/// Request that unlinks an account of one provider. GetAddUrl maps fb, mail and tango to their
/// player/delete_ routes and any other provider to blank/. A force field of "1" is added only when
/// force is true.
/// </summary>
internal class DeleteLinkedAccountPacket : Packet
{

	private AuthProvider provider;

	internal DeleteLinkedAccountPacket(AuthProvider tp, bool force)
	{
		provider = AuthProvider.count;
		provider = tp;
		if (force)
		{
			m_form.AddField("force", "1");
		}
	}

	internal override string GetAddUrl()
	{
		return provider switch
		{
			AuthProvider.fb => "player/delete_facebook/", 
			AuthProvider.mail => "player/delete_mail/", 
			AuthProvider.tango => "player/delete_tango/", 
			_ => "blank/", 
		};
	}

	internal override string GetModelName()
	{
		return "current_user";
	}
}
