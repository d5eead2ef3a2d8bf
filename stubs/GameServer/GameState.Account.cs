// Stand-in for the game's server: the state of the login and account jobs (the sign-in services' identities, the
// linked logins, the mail confirmation) beside the accounts of GameState.cs.
using System;
using System.Collections.Generic;

namespace GameServer
{
	internal static partial class ServerError
	{
		internal const int AUTHORIZATION_MAIL_ALREADY_EXISTS = 11013;
		internal const int AUTHORIZATION_PASSWORD_TOO_LONG = 11023;
		internal const int AUTHORIZATION_PASSWORD_CONTAINS_SPECIAL_SYMBOLS = 11025;
		internal const int AUTHORIZATION_FACEBOOK_ACCESS_TOKEN_NOT_VALID = 11030;
		internal const int AUTHORIZATION_CANT_DELETE_LAST_AUTH_METHOD = 11035;
		internal const int AUTHORIZATION_TANGO_AUTH_FAILURE = 11036;
		internal const int OAUTH_FACEBOOK_USER_ALREADY_REGISTERED = 14000;
	}

	internal partial class Account
	{
		// The sign-in services can't be asked here: the token their stand-ins hand out is taken as the identity it
		// names (Facebook's access token, Tango's access token, a web portal's session key).
		internal string FacebookToken;
		internal string TangoToken;
		// A portal login: "ok:<session key>", "mgates:<value>" or "vk:<value>".
		internal string PortalKey;
		// The code of the confirmation mail last sent, and when the mail was set (Unix seconds).
		internal string MailCode;
		internal int MailSetAt;
	}

	internal partial class GameState
	{
		internal Account FindByFacebook(string token)
		{
			return m_Accounts.Find(a => a.FacebookToken != null && a.FacebookToken == token);
		}

		internal Account FindByTango(string token)
		{
			return m_Accounts.Find(a => a.TangoToken != null && a.TangoToken == token);
		}

		internal Account FindByPortal(string key)
		{
			return m_Accounts.Find(a => a.PortalKey != null && a.PortalKey == key);
		}

		internal Account FindByMailCode(string code)
		{
			return m_Accounts.Find(a => a.MailCode != null && a.MailCode == code);
		}

		/// <summary>
		/// Deletes the player: no login finds the account any more, its hero is gone (the name is free again) and its
		/// sessions end. The entry stays, so that account ids are not given twice.
		/// </summary>
		internal void DeleteAccount(Account account)
		{
			account.AuthKey = null;
			account.Mail = null;
			account.PasswordHash = null;
			account.MailConfirmed = false;
			account.MailCode = null;
			account.FacebookToken = null;
			account.TangoToken = null;
			account.PortalKey = null;
			account.Hero = new Character();
			List<string> ended = new List<string>();
			foreach (KeyValuePair<string, Account> session in m_Sessions)
			{
				if (session.Value == account)
				{
					ended.Add(session.Key);
				}
			}
			foreach (string hs in ended)
			{
				m_Sessions.Remove(hs);
			}
		}
	}
}
