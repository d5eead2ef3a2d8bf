/*
 * Shows and edits the e-mail login attached to the account: it attaches a mail and password,
 * detaches the mail, and changes the password. NewState reads the stored mail parameters and
 * switches the panel between refuse mode (a mail is attached) and attach mode. Awake subscribes
 * RefreshAttachButton to AuthManager state changes and OnDestroy unsubscribes it. Attaching queues
 * PacketSetMail and keeps OnWorldUpdate registered on the character until AddMailCallback arrives.
 * Detaching takes the "SET_AUTH" lock, which OnRefuseMail releases, and in attach mode Update
 * refreshes the input hints every half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailAccountHandler : BaseAccountHandler
{
	#region Declarations

	/// <summary>
	/// Seconds that updateDelay must exceed before Update refreshes the hint labels.
	/// </summary>
	const float UpdateInterval = 0.5f;

	[SerializeField]
	Transform m_Parent = null;
	[SerializeField]
	UIInput m_mail = null;
	[SerializeField]
	UIInput m_pass = null;
	[SerializeField]
	UILabel m_LBLMail = null;
	[SerializeField]
	UILabel m_LBLOverMail = null;
	[SerializeField]
	UILabel m_LBLOverPass = null;
	[SerializeField]
	UIButtonColored m_SetPass = null;

	/// <summary>
	/// Mail provider parameters as last read by NewState; the "mail" key holds the attached
	/// address.
	/// </summary>
	Dictionary<string, string> dictMail = new Dictionary<string, string>();
	/// <summary>
	/// Set by a successful attach so that the next NewState makes mail the current auth type;
	/// NewState then clears it.
	/// </summary>
	bool isMailLogin = false;
	float updateDelay;
	#endregion

	void OnDestroy()
	{
		AuthManager.RemoveStateChanged(new System.EventHandler(RefreshAttachButton));
	}

	void Awake()
	{
		AuthManager.AddStateChanged(new System.EventHandler(RefreshAttachButton));
	}

	void Start()
	{
		isMailLogin = false;
		NewState();
	}

	private void NewState()
	{
		dictMail = LoginHandler.authData.GetParametrs(AuthProvider.mail);

		bool isMail = false;

		if (dictMail.ContainsKey("mail"))
		{
			m_mail.text = dictMail["mail"];
			// A stored but empty address counts as no attached mail, so the panel falls back to
			// attach mode.
			if (m_mail.text != string.Empty)
			{
				isMail = true;
			}
		}

		if (isMail)
		{
			if (m_Attach != null)
			{
				UILabel l = m_Attach.GetComponentInChildren<UILabel>();
				if (l != null)
				{
					l.LocaleID = 2232; // Refuse
				}
			}
			currentState = ECurrState.refuse;
			m_mail.collider.isTrigger = true;
			TransformTools.SetActiveRecursively(m_SetPass.gameObject, true);
		}
		else
		{
			m_mail.text = string.Empty;
			if (m_Attach != null)
			{
				UILabel l = m_Attach.GetComponentInChildren<UILabel>();
				if (l != null)
				{
					l.LocaleID = 2231; // Attach
				}
			}
			currentState = ECurrState.attach;
			m_mail.collider.isTrigger = false;
			TransformTools.SetActiveRecursively(m_SetPass.gameObject, false);
		}

		// isMailLogin is true only between a successful AddMailCallback and the NewState that
		// follows it.
		if (isMailLogin)
		{
			LoginHandler.authData.SetCurrentType(AuthProvider.mail);
			isMailLogin = false;
		}

		// Refreshes the inherited attach button now instead of waiting for an AuthManager state
		// change.
		RefreshAttachButton(null, null);
	}

	protected override void Process()
	{
		// Once the character's mail is confirmed, the refuse button is hidden while the panel is
		// in refuse mode.
		if (World.GetCharacter().is_mail_confirmed)
		{
			if (currentState == ECurrState.refuse && m_Attach != null)
			{
				TransformTools.SetActiveRecursively(m_Attach.gameObject, false);
			}
		}
	}

	private void OnClickChangePass()
	{
		string strPassword = m_pass.text;
		// Empty input returns silently, while an invalid password shows a dialog.
		if (strPassword == string.Empty)
		{
			return;
		}

		if (!World.IsValidPassword(m_pass.text))
		{
			WrapWndParams wpar = new WrapWndParams
			{
				Buttons = new ArrayList() { EButton.Ok },
				Caption = Locale.GetText(1238),
				NoticeId = "ib_notice",
				sound = EDialogSound.ui_negative,
				text = Locale.GetText(1266),
				WindowId = 100500
			};
			DialogManager.ShowDialogWindowNGUI(wpar);
			return;
		}

		// Passwords are compared as MD5 hashes, and a match with the stored password sends
		// nothing.
		string md5_pass = World.ComputeMd5Text(m_pass.text);

		if (md5_pass == World.GetStoredPassword())
		{
			return;
		}

		// Guest accounts also compare the hash with the "password" entry of the current auth
		// parameters.
		if (LoginHandler.authData.CurrentType() == AuthProvider.guest)
		{
			Dictionary<string, string> dictMD5TPass = LoginHandler.authData.GetParametrs();
			if (dictMD5TPass.ContainsKey("password"))
			{
				if (md5_pass == dictMD5TPass["password"])
				{
					return;
				}
			}
		}

		// The password is saved locally before the packet is queued, and ChangePassword runs as
		// the packet callback.
		World.SavePassword(m_pass.text);

		LoginOrRegisterMailPacket setPass = new LoginOrRegisterMailPacket(m_pass.text, true);
		ServerHandler.QueuePacket(setPass, new System.EventHandler(ChangePassword));
	}

	static void ChangePassword(object sender, System.EventArgs e)
	{
		DialogManager.ShowDialogWindowNGUI(188);

		// Both flags go to PlayerPrefs and to World, and Save flushes the prefs.
		PlayerPrefs.SetInt("PassChanged", 1);
		PlayerPrefs.SetInt("SkipPassChanged", 1);
		World.SetSkipPassChanged(true);
		World.SetPassChanged(true);
		PlayerPrefs.Save();
	}

	private void OnClickRefuseOrAttachMail()
	{
		if (currentState == ECurrState.refuse)
		{
			// The lock stays held until OnRefuseMail, which releases it whatever the response.
			World.AddLock("SET_AUTH");
			DeleteLinkedAccountPacket Remove_mailAuth = new DeleteLinkedAccountPacket(AuthProvider.mail, false);
			ServerHandler.QueuePacket(Remove_mailAuth, new System.EventHandler(OnRefuseMail));
		}

		if (currentState == ECurrState.attach)
		{
			// Checks run in this order: empty fields return silently, then password validity, then
			// mail format, which writes its hint into m_LBLMail.
			if (m_pass.text == string.Empty || m_mail.text == string.Empty)
			{
				return;
			}

			if (!World.IsValidPassword(m_pass.text))
			{
				World.ShowNoticeDialog();
				return;
			}

			if (!World.IsValidEmail(m_mail.text))
			{
				m_LBLMail.text = Locale.GetText(1206);
				return;
			}
			else
			{
				m_LBLMail.text = string.Empty;
			}

			if (m_mail.text != string.Empty && m_pass.text != string.Empty)
			{
				// The IsMailOwner result travels as the packet's third argument.
				bool isSubscribe = World.IsMailOwner(m_mail.text);

				// While the request is pending, character updates re-run NewState through
				// OnWorldUpdate, and AddMailCallback unsubscribes it.
				World.GetCharacter().AddUpdatedHandler(new System.EventHandler(OnWorldUpdate));
				PacketSetMail setMail = new PacketSetMail(m_mail.text, m_pass.text, isSubscribe);
				ServerHandler.QueuePacket(setMail, new System.EventHandler(AddMailCallback));
			}
		}
	}

	private void OnWorldUpdate(object sender, System.EventArgs e)
	{
		// Unity's overloaded == treats a destroyed component as null, so a callback that arrives
		// after the panel is gone does nothing.
		if (this == null)
		{
			return;
		}

		NewState();
	}

	void Update()
	{
		if (currentState == ECurrState.attach)
		{
			// Example: at 60 fps deltaTime is about 0.0167, so roughly 30 frames accumulate before
			// updateDelay passes 0.5; then the labels refresh and the counter restarts from 0.
			if (updateDelay > UpdateInterval)
			{
				updateDelay = 0f;

				if (m_pass.text.Trim() == string.Empty)
				{
					m_LBLOverPass.text = Locale.GetText(1205);
				}
				else
				{
					m_LBLOverPass.text = string.Empty;
				}

				string tmp = string.Empty;

				if (m_mail.text.Trim() == string.Empty)
				{
					m_LBLOverMail.text = Locale.GetText(1204);
					m_LBLMail.text = string.Empty;
				}
				else if (!World.IsValidEmail(m_mail.text))
				{
					m_LBLOverMail.text = string.Empty;
					tmp = Locale.GetText(1206);

					// The hint is not written while the input itself holds the same text.
					if (tmp != m_mail.text)
					{
						m_LBLMail.text = tmp;
					}
				}
				else
				{
					m_LBLMail.text = string.Empty;
					m_LBLOverMail.text = string.Empty;
				}
			}
			else
			{
				updateDelay += Time.deltaTime;
			}
		}
	}

	private void AddMailCallback(object sender, System.EventArgs e)
	{
		if (this == null)
		{
			return;
		}

		// The handler is removed on both success and failure, so later character updates no longer
		// drive NewState.
		World.GetCharacter().RemoveUpdatedHandler(new System.EventHandler(OnWorldUpdate));
		// A null sender means success; otherwise sender may be a ServerResponse, and only one
		// error code shows a dialog.
		if (sender == null)
		{
			isMailLogin = true;

			// The success dialog is skipped when ForceAttach is set.
			if (!LoginHandler.ForceAttach)
			{
				WrapWndParams par = new WrapWndParams();
				par.NoticeId = "ib_notice";
				par.Caption = Locale.GetText(674);
				par.text = Locale.GetText(2240);
				par.sound = EDialogSound.ui_positive;
				par.Buttons = new ArrayList() { EButton.Ok };
				par.WindowId = 666;
				DialogManager.ShowDialogWindowNGUI(par);
			}

			// A guest account drops its guest provider; if mail is now present, mail becomes
			// current, the parent panel is destroyed and an optional re-login follows. Other
			// accounts just refresh through NewState, which applies isMailLogin.
			if (LoginHandler.authData.CurrentType() == AuthProvider.guest)
			{
				LoginHandler.authData.RemoveProvider(AuthProvider.guest, true);
				if (LoginHandler.authData.HasProvider(AuthProvider.mail))
				{
					LoginHandler.authData.SetCurrentType(AuthProvider.mail);
					LoginHandler.ForceAttach = false;

					if (m_Parent != null)
					{
						Destroy(m_Parent.gameObject);
					}

					if (LoginHandler.UseLoginAfterAttach)
					{
						LoginHandler.Login();
					}
				}
			}
			else
			{
				NewState();
			}
		}
		else 
		{ 
			ServerResponse err = sender as ServerResponse;
			if (err != null)
			{
				if (err.error == 11013)
				{
					DialogManager.ShowDialogWindowNGUI(
						new WrapWndParams { 
							NoticeId = "ib_notice",
							Caption = Locale.GetText(728),
							text = Locale.GetText(2222),
							sound = EDialogSound.ui_negative,
							WindowId = 1471
						});
				}
			}
		}
	}

	private void OnRefuseMail(object sender, System.EventArgs e)
	{
		// The lock is released before the result is checked, so a failed detach also unblocks.
		World.RemoveLock("SET_AUTH");

		if (sender == null)
		{
			DialogManager.ShowDialogWindowNGUI(269);

			// Clearing the mail parameters removes the "mail" key, so NewState switches to attach
			// mode.
			LoginHandler.authData.ResetParams(AuthProvider.mail);
			currentState = ECurrState.attach;
			NewState();
		}
	}
}
