/*
 * Base for stored login data per provider. Subclasses supply the provider type, saving, parameter
 * get and set, an emptiness check and a connection string. Get builds the subclass for a provider
 * from a table and returns null for any provider it does not list.
 */
using System;
using System.Collections.Generic;


abstract class AuthSysInfo
{
	internal const string FACEBOOK_TOKEN	= "facebook_token"	;
	internal const string TANGO				= "tango"			;

	internal EventHandler m_Event;
	
	internal abstract AuthProvider m_AuthType{get;}
	
	internal abstract string Save();
	
	internal abstract Dictionary<string,string> GetParametrs();
	
	internal abstract void SetParametrs(Dictionary<string,string> prms);
	
	internal abstract bool IsEmpty();
	
	internal abstract string GetConnectionString();
	
	internal AuthSysInfo(EventHandler ev)
	{
		m_Event = ev;
	}
	
	public static AuthSysInfo Get(AuthProvider tp, Dictionary<String, Object> dic)
	{
		switch(tp)
		{
			case AuthProvider.guest: return new GuestAuthInfo(dic);
			case AuthProvider.mail: return new MailAuthInfo(dic);
			case AuthProvider.fb: return new FacebookAuthInfo(dic);
			case AuthProvider.tango: return new TangoAuthInfo(dic);
			case AuthProvider.mgates: return new MgatesAuthInfo(dic);
			case AuthProvider.ok: return new OkAuthInfo(dic);
			default: return null;
		}
	}
}
