// Stand-in for the game's server: the commands of the login and account jobs (logins through the sign-in services
// and the web portals, linking and unlinking logins, the password, the mail confirmation, deleting the player and
// the session's resync). The sign-in services can't be asked from here: the token that their stand-ins hand out
// after the player's own sign-in is taken as the identity it names. The "mail" that the stand-in sends is its log.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameServer
{
	internal partial class Handlers
	{
		// EKind.MAIL_REQUIRED_CONFIRM: the reg_notification event that the client shows as the confirm dialog.
		private const int KIND_MAIL_REQUIRED_CONFIRM = 29;
		// Days an unconfirmed mail is given before the account would be locked (told as time_left).
		private const int MAIL_CONFIRM_DAYS = 7;

		private void RegisterAccount()
		{
			m_Table.Add("player/set_mail", SetMail);
			m_Table.Add("player/login_or_register_mail", LoginOrRegisterMail);
			m_Table.Add("player/delete_mail", DeleteMail);
			m_Table.Add("player/send_confirmation_mail", SendConfirmationMail);
			m_Table.Add("player/confirm_mail", ConfirmMail);
			m_Table.Add("player/set_facebook", SetFacebook);
			m_Table.Add("player/delete_facebook", DeleteFacebook);
			m_Table.Add("player/set_tango_id", SetTangoId);
			m_Table.Add("player/tango_user_exists", TangoUserExists);
			m_Table.Add("player/delete_tango", DeleteTango);
			m_Table.Add("player/delete", DeletePlayer);
			m_Table.Add("reinit", Reinit);
		}

		#region Login

		/// <summary>
		/// init/ of the other providers (LinkInitPacket sends type and the provider's own fields): fb with
		/// access_token, tango with tango, and the web portals ok, mgates, vk with the field named by the type. A
		/// known identity logs in to its account; a new one gets a new account, whose hero is still to be made.
		/// </summary>
		private Dictionary<string, object> ProviderLogin(Request request, string type, out Account account)
		{
			account = null;
			if (type == "fb")
			{
				string token = request.Get("access_token");
				if (string.IsNullOrEmpty(token))
				{
					return Error(ServerError.AUTHORIZATION_FACEBOOK_ACCESS_TOKEN_NOT_VALID);
				}
				account = m_State.FindByFacebook(token);
				if (account == null)
				{
					account = NewAccount();
					account.FacebookToken = token;
				}
				return null;
			}
			if (type == "tango")
			{
				string token = request.Get("tango");
				if (string.IsNullOrEmpty(token))
				{
					return Error(ServerError.AUTHORIZATION_TANGO_AUTH_FAILURE);
				}
				account = m_State.FindByTango(token);
				if (account == null)
				{
					account = NewAccount();
					account.TangoToken = token;
				}
				return null;
			}
			if (type == "ok" || type == "mgates" || type == "vk")
			{
				string value = request.Get(type);
				if (string.IsNullOrEmpty(value))
				{
					return Error(ServerError.INVALID_PARAMETRS_FOR_LOGIN);
				}
				string key = type + ":" + value;
				account = m_State.FindByPortal(key);
				if (account == null)
				{
					account = NewAccount();
					account.PortalKey = key;
				}
				return null;
			}
			// No account is known by another provider.
			return Error(ServerError.AUTHORIZATION_USER_NOT_EXISTS);
		}

		/// <summary>
		/// What init/ adds for the account: a mail not confirmed yet gets its confirmation mail (once) and the
		/// reg_notification that the client shows as the confirm dialog (MailEventAction: event.kind 29, time_left
		/// in seconds).
		/// </summary>
		private void AddLoginNotices(Request request, Account account, Dictionary<string, object> init)
		{
			if (account.Mail == null || account.MailConfirmed)
			{
				return;
			}
			if (account.MailCode == null)
			{
				SendMailCode(request, account);
			}
			int timeLeft = Math.Max(0, account.MailSetAt + MAIL_CONFIRM_DAYS * 24 * 3600 - Now());
			Dictionary<string, object> mailEvent = new Dictionary<string, object> { { "kind", KIND_MAIL_REQUIRED_CONFIRM }, { "time_left", timeLeft } };
			init.Add("reg_notification", new Dictionary<string, object> { { "event", mailEvent } });
		}

		/// <summary>
		/// The user table's keys of the linked logins: facebook_token while Facebook is linked (the client keeps it
		/// as its Facebook login and drops that login when the key is missing).
		/// </summary>
		private static void AddLoginKeys(Account account, Dictionary<string, object> user)
		{
			if (account.FacebookToken != null)
			{
				user.Add("facebook_token", account.FacebookToken);
			}
		}

		#endregion

		#region Mail and password

		/// <summary>
		/// player/set_mail/: links a mail and its password (sent as typed; kept as the lowercase MD5 hex that the
		/// mail login sends) to the session's account. A mail of another account is refused (11013). The mail
		/// counts as confirmed when the client says it is the device's own account (is_mail_confirmed=1); if not,
		/// a confirmation mail goes out. Answered with the user table (model current_user).
		/// </summary>
		private Dictionary<string, object> SetMail(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string mail = (request.Get("mail") ?? string.Empty).Trim();
			string password = request.Get("password") ?? string.Empty;
			if (mail.Length == 0)
			{
				return Error(ServerError.AUTHORIZATION_MAIL_BLANK);
			}
			if (!IsValidMail(mail))
			{
				return Error(ServerError.AUTHORIZATION_MAIL_NOT_VALID);
			}
			error = CheckPassword(password);
			if (error != null)
			{
				return error;
			}
			Account account = request.Account;
			Account owner = m_State.FindByMail(mail);
			if (owner != null && owner != account)
			{
				return Error(ServerError.AUTHORIZATION_MAIL_ALREADY_EXISTS);
			}
			bool sameMail = account.Mail != null && string.Equals(account.Mail, mail, StringComparison.OrdinalIgnoreCase);
			account.Mail = mail;
			account.PasswordHash = Md5Hex(password);
			if (request.Get("is_mail_confirmed") == "1")
			{
				account.MailConfirmed = true;
				account.MailCode = null;
			}
			else if (!sameMail)
			{
				account.MailConfirmed = false;
				SendMailCode(request, account);
			}
			return CurrentUser(account);
		}

		/// <summary>
		/// The client's rule for a password (World.IsValidPassword): letters and digits, at most 16.
		/// </summary>
		private static Dictionary<string, object> CheckPassword(string password)
		{
			if (password.Length == 0)
			{
				return Error(ServerError.AUTHORIZATION_PASSWORD_BLANK);
			}
			if (password.Length > 16)
			{
				return Error(ServerError.AUTHORIZATION_PASSWORD_TOO_LONG);
			}
			if (!Regex.IsMatch(password, "^[A-Za-z0-9]+$"))
			{
				return Error(ServerError.AUTHORIZATION_PASSWORD_CONTAINS_SPECIAL_SYMBOLS);
			}
			return null;
		}

		/// <summary>
		/// player/login_or_register_mail/: the new password (its MD5 hex) of the session's mail login. Answered with
		/// the user table, whose encrypted_password the client keeps for its next mail login.
		/// </summary>
		private Dictionary<string, object> LoginOrRegisterMail(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string password = request.Get("password") ?? string.Empty;
			if (password.Length == 0)
			{
				return Error(ServerError.AUTHORIZATION_PASSWORD_BLANK);
			}
			if (request.Account.Mail == null)
			{
				return Error(ServerError.AUTHORIZATION_MAIL_BLANK);
			}
			request.Account.PasswordHash = password;
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// player/delete_mail/: unlinks the mail login (as delete_facebook and delete_tango do theirs); the last
		/// login other than the guest's can't be unlinked (11035).
		/// </summary>
		private Dictionary<string, object> DeleteMail(Request request)
		{
			return Unlink(request, request.Account != null && request.Account.Mail != null, account =>
			{
				account.Mail = null;
				account.PasswordHash = null;
				account.MailConfirmed = false;
				account.MailCode = null;
			});
		}

		private Dictionary<string, object> Unlink(Request request, bool linked, Action<Account> unlink)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Account account = request.Account;
			if (linked)
			{
				int logins = (account.Mail != null ? 1 : 0) + (account.FacebookToken != null ? 1 : 0) + (account.TangoToken != null ? 1 : 0) + (account.PortalKey != null ? 1 : 0);
				if (logins <= 1)
				{
					return Error(ServerError.AUTHORIZATION_CANT_DELETE_LAST_AUTH_METHOD);
				}
				unlink(account);
			}
			return CurrentUser(account);
		}

		/// <summary>
		/// player/send_confirmation_mail/: sends the confirmation mail of the session's mail again. Answered with the
		/// user table (model current_user;user).
		/// </summary>
		private Dictionary<string, object> SendConfirmationMail(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			if (request.Account.Mail == null)
			{
				return Error(ServerError.AUTHORIZATION_MAIL_BLANK);
			}
			if (!request.Account.MailConfirmed)
			{
				SendMailCode(request, request.Account);
			}
			return CurrentUser(request.Account);
		}

		/// <summary>
		/// The confirmation mail: a new code, and the link that confirms it (player/confirm_mail/?code=...).
		/// </summary>
		private void SendMailCode(Request request, Account account)
		{
			account.MailCode = m_State.NewToken();
			if (account.MailSetAt == 0 || request.Path.TrimEnd('/') == "player/set_mail")
			{
				account.MailSetAt = Now();
			}
			Console.WriteLine("  mail to " + account.Mail + ": confirm your mail at " + request.BaseUrl + "api/player/confirm_mail/?code=" + account.MailCode);
		}

		/// <summary>
		/// player/confirm_mail/: the link of the confirmation mail, opened by the player outside the game. The
		/// client learns of it with its next user table (is_mail_confirmed).
		/// </summary>
		private Dictionary<string, object> ConfirmMail(Request request)
		{
			string code = request.Get("code");
			Account account = string.IsNullOrEmpty(code) ? null : m_State.FindByMailCode(code);
			if (account == null)
			{
				return Error(ServerError.GLOBAL_USER_NOT_FOUND);
			}
			account.MailConfirmed = true;
			account.MailCode = null;
			return Vars(new Dictionary<string, object> { { "mail", account.Mail }, { "is_mail_confirmed", true } });
		}

		#endregion

		#region Facebook and Tango

		/// <summary>
		/// player/set_facebook/: links the Facebook identity (access_token) to the session's account; one that is
		/// already another account's is refused (14000, the client drops its Facebook link).
		/// </summary>
		private Dictionary<string, object> SetFacebook(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			string token = request.Get("access_token");
			if (string.IsNullOrEmpty(token))
			{
				return Error(ServerError.AUTHORIZATION_FACEBOOK_ACCESS_TOKEN_NOT_VALID);
			}
			Account owner = m_State.FindByFacebook(token);
			if (owner != null && owner != request.Account)
			{
				return Error(ServerError.OAUTH_FACEBOOK_USER_ALREADY_REGISTERED);
			}
			request.Account.FacebookToken = token;
			return CurrentUser(request.Account);
		}

		private Dictionary<string, object> DeleteFacebook(Request request)
		{
			return Unlink(request, request.Account != null && request.Account.FacebookToken != null, account => account.FacebookToken = null);
		}

		/// <summary>
		/// player/set_tango_id/: tango_success (BoolResultAction) says whether the Tango identity is good: before
		/// the login any given token is; with a session it is linked to the account, unless another account
		/// already has it.
		/// </summary>
		private Dictionary<string, object> SetTangoId(Request request)
		{
			string token = request.Get("tango_access_token");
			bool success = !string.IsNullOrEmpty(token);
			if (success && request.Account != null)
			{
				Account owner = m_State.FindByTango(token);
				success = owner == null || owner == request.Account;
				if (success)
				{
					request.Account.TangoToken = token;
				}
			}
			return Vars(new Dictionary<string, object> { { "tango_success", success } });
		}

		/// <summary>
		/// player/tango_user_exists/: whether an account has the Tango identity (UserExistsAction reads a bool).
		/// </summary>
		private Dictionary<string, object> TangoUserExists(Request request)
		{
			string token = request.Get("tango_access_token");
			bool exists = !string.IsNullOrEmpty(token) && m_State.FindByTango(token) != null;
			return Vars(new Dictionary<string, object> { { "user_exists", exists } });
		}

		private Dictionary<string, object> DeleteTango(Request request)
		{
			return Unlink(request, request.Account != null && request.Account.TangoToken != null, account => account.TangoToken = null);
		}

		#endregion

		#region Player and session

		/// <summary>
		/// player/delete/: deletes the session's player (its logins and hero) and ends its sessions. The client
		/// quits on the answer, an empty vars list.
		/// </summary>
		private Dictionary<string, object> DeletePlayer(Request request)
		{
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			Console.WriteLine("  player " + request.Account.Id + " deleted");
			m_State.DeleteAccount(request.Account);
			return Vars(new List<object>());
		}

		/// <summary>
		/// reinit/ (device_ID, hs): the client's resync after the server asked for it: the session's user table
		/// again (model user;current_user).
		/// </summary>
		private Dictionary<string, object> Reinit(Request request)
		{
			if (request.Account == null)
			{
				request.Account = m_State.GetSession(request.Get("hs"));
			}
			Dictionary<string, object> error;
			if (!NeedAccount(request, out error))
			{
				return error;
			}
			return CurrentUser(request.Account);
		}

		#endregion
	}
}
