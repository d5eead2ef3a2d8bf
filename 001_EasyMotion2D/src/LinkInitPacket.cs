using System.Collections.Generic;

/// <summary>
/// Init request that also links a social login, sending the login type along with the given fields.
/// </summary>
internal class LinkInitPacket: Packet
{
	internal LinkInitPacket(Dictionary<string,string> dic)
	{
		AddFormType();
		m_form.AddField("type",LoginHandler.authData.CurrentType().ToString());
		foreach ( KeyValuePair<string,string>  field in dic )          
		{
			// A field is added here only when HasField returns false; empty
			// values are skipped and a facebook_token is sent as access_token.
			if(!m_form.HasField(field.Key)){
				if(string.IsNullOrEmpty(field.Value)){continue;}
				if(field.Key == "facebook_token"){m_form.AddField("access_token",field.Value);}
				else {m_form.AddField(field.Key, field.Value);}
			}
		}
	}
	
	protected override bool IsSendScreenId()
	{
		return false;
	}

	internal override string GetModelName()
	{
		return "init;link";
	}
	
	internal override string GetAddUrl()
	{
		return "init/";
	}
}
