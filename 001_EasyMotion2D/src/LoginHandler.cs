/*
 * Drives account login as a chain of static callbacks. Login reads the stored provider's
 * parameters and queues a LinkInitPacket. The reply runs through OnLoginAuthorized, an optional
 * tango id round trip in OnTangoInited, and finally OnInitDone. OnInitDone either reacts to a
 * ServerResponse error code by reopening the welcome or attach dialogs, or on success queues
 * PricesPacket, MansionIndexPacket and MansionPacket in turn before GoToMainScrAction shows the
 * start screen. Facebook logins enter through OnFBLogIn or OnFBsilenceLogIn. All state is static
 * and shared by these callbacks, and authData must be created by Reload, run from Awake, before
 * any of them is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoginHandler : MonoBehaviour
{
	/// <summary>
	/// ShowAccountAttached sets ForceAttach and UseLoginAfterAttach. OnLoginResponse reads them
	/// once: it clears ForceAttach, destroys the attach dialog and, if UseLoginAfterAttach is set,
	/// calls Login again.
	/// </summary>
	internal static bool ForceAttach = false, UseLoginAfterAttach = true, IsPending = false;
	internal static ScreenOpenArgs pendingScreen;
	internal static AuthManager authData;
	/// <summary>
	/// OnInitDone destroys the welcome dialog on success. Whether this field is set decides if
	/// error 11034 only disables the guest button or opens a new dialog.
	/// </summary>
	static WelcomeHandler _welcomeHandler = null;
	/// <summary>
	/// Set by OnTryLogWithSavedEmail so that a cancelled Facebook login in OnFBLogIn reopens the
	/// welcome dialog.
	/// </summary>
	static bool isNewAccountCreate = false;
	/// <summary>
	/// Counts OnTryLogWithSavedEmail retries and is reset to 0 by a successful OnInitDone.
	/// </summary>
	static int reLoginTryCount = 0;
	static AccountAttachedHandler _attachHandler = null;

	/// <summary>
	/// OnLoginResponse invokes this with a null sender and null args, unless it has already
	/// returned on a ServerResponse.
	/// </summary>
	static System.EventHandler m_OnLoginCompleteEvent;

	internal static void AddLoginDone(System.EventHandler value)
	{
		m_OnLoginCompleteEvent += value;
	}

	internal static void RemoveLoginDone(System.EventHandler value)
	{
		m_OnLoginCompleteEvent -= value;
	}

	void Awake()
	{
		Reload();
	}

	internal static void Reload()
	{
		// Every other method here dereferences authData, so this must run before any of them.
		authData = new AuthManager();
		authData.Load();
	}

	internal static void ShowWelcomeDialog(bool block_guest)
	{		
		Debug.Log ("----------------------------------------CreateWelcomeDlg " + StackTraceUtility.ExtractStackTrace());
		
		if(ServerHandler.GetPackageName().Contains("tango"))
		{
			ErrorReportException.SentFormattedMSG("error CreateWelcomeDlg" + StackTraceUtility.ExtractStackTrace(), string.Empty );
		}
		_welcomeHandler = World.LoadGuiObjectWithSnap("GUIWelcome", PanelNames.Login(), true, false).GetComponent<WelcomeHandler>();
		Vector3 positionZero = _welcomeHandler.transform.localPosition;
		// Only the local z changes, to -90; x and y keep the loaded position.
		positionZero.z = -90f;
		_welcomeHandler.transform.localPosition = positionZero;
		if (block_guest)
			_welcomeHandler.gameObject.BroadcastMessage("DisableGuest");
	}
	
	internal static void Login()
	{
		// Guest counts as non-empty. With current type guest and IsEmpty true, un_empty becomes
		// false and a LinkInitPacket is still sent.
		bool un_empty = authData.IsEmpty();

		if (authData.CurrentType() == AuthProvider.guest)
			un_empty = false;

		if (authData.CurrentType() == AuthProvider.count || un_empty)
			ShowWelcomeDialog(false);
		else
		{
			Dictionary<string, string> tbl = authData.GetParametrs();

			if (authData.CurrentType() == AuthProvider.fb)
			{

				if (!IsFBdataReady(tbl)) // Иногда AccessToken = null
				{
					DialogManager.ShowDialogWindowNGUI(263);
					ShowWelcomeDialog(false);
					return;
				}
			}

			// OnLoginAuthorized gets the reply and removes this provider if the reply is a
			// ServerResponse.
			ServerHandler.QueuePacket(new LinkInitPacket(tbl), OnLoginAuthorized);
		}
	}

	static void OnTangoLogIn(object sender, System.EventArgs e)
	{
		// The tango id is sent only when tango is enabled, the component exists and it holds a
		// non-empty access token.
		if (World.UseTango && World.Instance.tango != null && !string.IsNullOrEmpty(World.Instance.tango.tangoAccessToken))
		{
			Packet p = new SetTangoIdPacket(World.Instance.tango.tangoAccessToken);
			ServerHandler.QueuePacket(p, OnTangoInited);
		}
	}

	internal static void StartTango()
	{
		Tango.needDelayHint = true;
		// The first call adds and initialises the component; later calls reuse it through
		// SilenceLogin. Both report back to OnTangoLogIn.
		if (World.Instance.tango == null)
		{
			World.Instance.tango = World.Instance.gameObject.AddComponent<Tango>();
			World.Instance.tango.Init(OnTangoLogIn);
		}
		else
		{
			World.Instance.tango.SilenceLogin(OnTangoLogIn);
		}
	}

	internal static void CheckFacebookToken()
	{
		Dictionary<string, string> tbl = authData.GetParametrs(AuthProvider.fb);
		// A missing or empty facebook_token starts an interactive Facebook login whose result goes
		// to OnFBLogIn. Only a stored, non-empty token continues straight into Login.
		if (tbl.ContainsKey("facebook_token"))
		{
			string id = tbl["facebook_token"];
			if (string.IsNullOrEmpty(id))
			{
				World.Instance.LoginFacebook(OnFBLogIn);
				return;
			}
		}
		else
		{
			World.Instance.LoginFacebook(OnFBLogIn);
			return;
		}

		Login();
	}

	internal static void OnFacebookLoginRequested(System.Object sender, System.EventArgs ev)
	{
		if (World.Instance != null)
		{
			World.Instance.LoginFacebook(OnFBsilenceLogIn);
		}
	}

	static void OnFBLogIn(System.Object sender, System.EventArgs e)
	{
		
		// A message shorter than 10 characters is dropped if it contains "error" or "skiped". Any
		// string containing "cancelled" or "close" removes the Facebook type. Other strings fall
		// through to the login attempt.
		if (sender != null && sender is string)
		{
			string str = sender as string;
			if (str.Length < 10)
			{
				if (str.Contains("error") || str.Contains("skiped"))
				{
					return;
				}
			}		
			
			if (str.Contains("cancelled") || str.Contains("close"))
			{
				
				authData.RemoveType(AuthProvider.fb);
				
				// When this cancel belongs to a retry from OnTryLogWithSavedEmail, the flag is
				// cleared and the welcome dialog comes back.
				if (isNewAccountCreate)
				{
					isNewAccountCreate = false;
					ShowWelcomeDialog(false);
				}
				return;
			}
		}

		
		authData.SetCurrentType(AuthProvider.fb);
		Dictionary<string, string> tbl = authData.GetParametrs();

		if (authData.CurrentType() == AuthProvider.fb)
		{
			
			if (!IsFBdataReady(tbl)) // Иногда AccessToken = null
			{
				DialogManager.ShowDialogWindowNGUI(263);
				return;
			}
		}

		// The reply goes to OnInitDone directly, skipping OnLoginAuthorized and its provider
		// removal.
		ServerHandler.QueuePacket(new LinkInitPacket(tbl), OnInitDone);
	}

	/// <summary>
	/// Returns true when the key exists and its value differs from string.Empty. A null value
	/// therefore still passes.
	/// </summary>
	static bool IsFBdataReady(Dictionary<string, string> dic)
	{
		if (dic.ContainsKey("facebook_token"))
		{
			if (dic["facebook_token"] == string.Empty)
			{
				
				return false;
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	static void OnFBsilenceLogIn(System.Object sender, System.EventArgs ev)
	{
		// This silent Facebook variant ignores error and close messages without touching authData.
		if (sender != null && sender is string)
		{
			string str = sender as string;
			
			if (str.Contains("error"))
			{
				return;
			}
			
			if (str.Contains("close"))
			{
				return;
			}
		}
		
		Dictionary<string, string> dic = authData.GetParametrs(AuthProvider.fb);
		if (dic.ContainsKey("facebook_token") && dic["facebook_token"] != string.Empty)
		{
			// Only the token is sent, and the reply is handled by OnLoginResponse rather than
			// OnInitDone.
			ServerHandler.QueuePacket(new SetFacebookPacket(dic["facebook_token"]), OnLoginResponse);
		}
	}

	internal static void OnLoginResponse(System.Object sender, System.EventArgs e)
	{
		// A ServerResponse sender always returns early, so neither the attach cleanup nor the
		// login-complete event runs for it.
		if (sender != null)
		{
			if (sender is	ServerResponse)
			{
				ServerResponse se = sender as	ServerResponse;
				if (World.UseDebugLog)
				{
					Debug.Log("----------------------------->>> " + se.error);
				}
				
				if (se.error == 11030)
				{
					authData.SetCurrentType(AuthProvider.mail);
				}
				
				if (se.error == 14000)
				{
					// Error 14000 removes the Facebook provider, resets the Facebook session and
					// shows dialog 268. With ForceAttach set, that dialog is moved to z -120.
					authData.RemoveProvider(AuthProvider.fb, true);
					if (World.m_Facebook != null)
					{
						World.m_Facebook.ResetAccessToken();
						World.m_Facebook.Logout();
					}
					GameObject attach_dlg = (DialogManager.ShowDialogWindowNGUI(268));
					if (ForceAttach)
					{
						Vector3 pos = attach_dlg.transform.localPosition;
						pos.z = -120f;
						attach_dlg.transform.localPosition = pos;
					}
					
					return;
				}
				
				return;
			}
		}
		else if (authData.CurrentType() == AuthProvider.guest)
		{
			// This branch runs only with a null sender. While logged in as guest, the guest
			// provider is dropped and Facebook becomes current if a Facebook provider is stored.
			authData.RemoveProvider(AuthProvider.guest, true);
			if (authData.HasProvider(AuthProvider.fb))
			{
				authData.SetCurrentType(AuthProvider.fb);
			}
		}


		if (ForceAttach)
		{
			ForceAttach = false;
			if (_attachHandler != null)
				UnityEngine.Object.Destroy(_attachHandler.gameObject); // уничтожаем диалог подключения

			if (UseLoginAfterAttach)
				Login();

		}

		if (m_OnLoginCompleteEvent != null)
			m_OnLoginCompleteEvent(null, null);


	}

	static void GoToMainScrAction(System.Object sender, System.EventArgs e)
	{
		// Falls back to the village when no screen is pending, and clears pendingScreen once the
		// screen is restored.
		EScreenID scrID = EScreenID.village;
		if (LoginHandler.pendingScreen != null)
			scrID = LoginHandler.pendingScreen.m_Screen;
		World.Instance.RestoreLastScreen(scrID);
		World.Instance.Character.makeScreenShot();
		LoginHandler.pendingScreen = null;
	}

	static void OnSetOnlineAction(System.Object sender, System.EventArgs e)
	{
		// This is the last packet of the post-login chain PricesPacket → SendInitRequest →
		// MansionIndexPacket → OnSetOnlineAction → MansionPacket → GoToMainScrAction.
		Packet p = new	MansionPacket();	
		ServerHandler.QueuePacket(p, GoToMainScrAction);
	}

	static void OnLogWithBattleListGame(ServerResponse se)
	{
		if (se.Payload != null)
		{
			try
			{
				Dictionary<string, object> tbl = (Dictionary<string, object>)se.Payload;
				if (tbl.ContainsKey("auth_types"))
				{
					object test = tbl["auth_types"];
					System.Collections.ArrayList tAuth = (System.Collections.ArrayList)test;
					string caption = Locale.GetText(2231);
					string message = Locale.GetText(2232);
					string _facebook = string.Empty;
					string _mail = string.Empty;
					if (tbl.ContainsKey("mail"))
					{
						_mail = (string)tbl["mail"];
					}
				}
			}
			catch (Exception ex)
			{
				ErrorReportException.SentFormattedMSG("-------------ERROR : tbl.ContainsKey(auth_types)" + ex.Message, string.Empty);
			}
		}
	}

	static void OnNewAccountLoginError(ServerResponse se)
	{
		// Reached for error 11013 from OnInitDone.
		DialogManager.ShowDialogWindowNGUI(264);
	}

	static void OnTryLogWithSavedEmail(ServerResponse se)
	{
		// The first call resets the stored Facebook token and starts a fresh Facebook login. The
		// second call before a successful OnInitDone (count 2 > 1) gives up, resets the counter
		// and shows dialog 263.
		reLoginTryCount++;
		if (reLoginTryCount > 1)
		{
			isNewAccountCreate = false;
			reLoginTryCount = 0;
			DialogManager.ShowDialogWindowNGUI(263);
			return;
		}
		
		Dictionary<string, string> hashTable = new Dictionary<string, string>();
		hashTable.Add("facebook_token", string.Empty);
		authData.SetParametrs(AuthProvider.fb, hashTable);
		if (World.m_Facebook != null)
			World.m_Facebook.ResetAccessToken();
		
		isNewAccountCreate = true;
		World.Instance.LoginFacebook(OnFBLogIn);
	}

	internal static void ShowAccountAttached(bool force, bool uselogin, bool screen_snap)
	{
		// These flags are consumed later by OnLoginResponse.
		ForceAttach = force;
		UseLoginAfterAttach = uselogin;
		_attachHandler = World.LoadGuiObjectWithSnap("GUIAccountAttached", PanelNames.Login(), true, screen_snap).GetComponent<AccountAttachedHandler>();
		_attachHandler.Init(force);
	}

	internal static void OnLoginAuthorized(System.Object sender, System.EventArgs e)
	{
		// A ServerResponse here is an error reply, so the provider that just failed is removed
		// before OnInitDone reports the error.
		if ( (sender != null) && (sender is ServerResponse))
		{
			authData.RemoveProvider(authData.CurrentType(), true);
		}

		// While the tango id still needs setting, the login detours through OnTangoInited, which
		// comes back here with a tango LinkInitPacket.
		if (World.UseTango && World.Instance.tango != null && World.Instance.tango.NeedSetTangoId)
		{
			Packet p = new SetTangoIdPacket(World.Instance.tango.tangoAccessToken);
			ServerHandler.QueuePacket(p, OnTangoInited);
		}
		else
		{
			OnInitDone(sender, e);
		}		
	}

	internal static void OnTangoInited(System.Object sender, System.EventArgs e)
	{
		// A false bool disables tango for the session and finishes the login with null arguments,
		// which takes the success path of OnInitDone.
		if (sender != null && sender is bool)
		{
			if (World.UseDebugLog)
				Debug.LogWarning("####################### OnTangoInitedGoToLogin = " + (bool)sender);
			if (!(bool)sender)
			{
				World.UseTango = false;
				OnInitDone(null, null);
				return;
			}
		}
		// NeedSetTangoId is cleared before the LinkInitPacket is queued, so the next
		// OnLoginAuthorized goes on to OnInitDone instead of looping.
		World.Instance.tango.NeedSetTangoId = false;
		authData.SetCurrentType(AuthProvider.tango);;
		authData.SetParametrs(AuthProvider.tango, new Dictionary<string, string>() {{ "tango", World.Instance.tango.tangoAccessToken }});
		Dictionary<string, string> tbl = authData.GetParametrs();
		ServerHandler.QueuePacket(new LinkInitPacket(tbl), OnLoginAuthorized);
	}

	internal static void OnInitDone(System.Object sender, System.EventArgs e)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("##############   OnInitDone   !!!!!!!!!!");
		
		// The spinner and the welcome buttons are restored first, on both the error path and the
		// success path.
		if (World.Instance != null && World.Instance.m_SpinnerHandler != null)
			World.Instance.m_SpinnerHandler.OnSpinner("REG_LOGIN_CLICK", false);
		
		
		if (_welcomeHandler != null)
			_welcomeHandler.BroadcastMessage("EnableBtns", true);
		
		try
		{
			DialogManager.RemoveDialog(125);
			
			// Any ServerResponse ends in one of the error branches below. Each branch returns,
			// some through the final return after the chain, so the success path runs only for
			// other senders.
			if (sender != null &&  sender is ServerResponse)
			{
				ServerResponse se = sender as ServerResponse;
				if (se != null)
				{
					if (se.error == 11034)
					{						
						if (_welcomeHandler != null)
						{
							_welcomeHandler.BroadcastMessage("DisableGuest");
							return;
						}
						else
						{
							ShowWelcomeDialog(true);
							return;
						}
					}
					else if (se.error == 11032)
					{
						OnLogWithBattleListGame(se);
						return;
					}
					else if (se.error == 11013)
					{
						OnNewAccountLoginError(se);
						return;
					}
					else if (se.error == 11033)
					{
						if (_welcomeHandler != null)
							UnityEngine.Object.Destroy(_welcomeHandler.gameObject);

						ShowAccountAttached(true, true, false);
						return;
					}
					else if (se.error == 11030)
					{
						OnTryLogWithSavedEmail(se);
						return;
					}
					else if (se.error == 11016)
					{
						WrapWndParams Wp = new WrapWndParams();
						Wp.NoticeId = "ib_notice";
						Wp.Caption = Locale.GetText(728);
						Wp.text = Locale.GetText(1472);
						Wp.sound = EDialogSound.ui_negative;
						Wp.WindowId = 1472;
						// Error 11016 drops the current auth type, rebuilds the welcome dialog and
						// then shows the notice.
						if (authData != null)
						{
							authData.RemoveType((authData.CurrentType()));
						}
						if (_welcomeHandler != null)
						{
							UnityEngine.Object.Destroy(_welcomeHandler.gameObject);
							_welcomeHandler = null;
						}
						ShowWelcomeDialog(false);
						DialogManager.ShowDialogWindowNGUI(Wp);
					}
					else if (se.error == 11014)
					{
						DialogManager.ShowDialogWindowNGUI(new WrapWndParams()
						{
							NoticeId = "ib_notice",
							Caption = Locale.GetText(728),
							text = Locale.GetText(1470),
							sound = EDialogSound.ui_negative,
							WindowId = 1470
						});
						if (authData != null)
							authData.RemoveType(AuthProvider.mail);

						if (_welcomeHandler != null)
						{
							UnityEngine.Object.Destroy(_welcomeHandler.gameObject);
						}
						ShowWelcomeDialog(false);
						return;
					}
					else if (se.error == 11028)
					{
						Debug.LogError("-----------------  AUTHORIZATION_TANGO_AUTH_TOKEN_EXPIRED");
						if (World.Instance.tango != null)
							World.Instance.tango.SendMessage("ShowDialog", SendMessageOptions.DontRequireReceiver);
						return;
					}
					return;
				}
			}
			// Success path: marks the password as changed when the stored mail differs from the
			// account name, or when logged in through Facebook, and saves PlayerPrefs in every
			// case.
			reLoginTryCount = 0;
			string p1 = World.GetUserMail2();
			string p2 = World.GetGoogleAccountName();
			if (p1 != p2)
			{
				World.SetSkipPassChanged(true);
				World.SetPassChanged(true);

				PlayerPrefs.SetInt("SkipPassChanged", 1);
				PlayerPrefs.SetInt("PassChanged", 1);
				PlayerPrefs.Save();
			}

			if (authData.CurrentType() == AuthProvider.fb)
			{
				World.SetSkipPassChanged(true);
				World.SetPassChanged(true);

				PlayerPrefs.SetInt("SkipPassChanged", 1);
				PlayerPrefs.SetInt("PassChanged", 1);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.Save();
			}

			if (_welcomeHandler != null)
			{
				UnityEngine.Object.Destroy(_welcomeHandler.gameObject);
				_welcomeHandler = null;
			}

			if (World.Instance != null)
				World.Instance.SendMessage("AuthSelectorClose");
			
			// A returning character outside the tutorial resumes its saved screen, with craft_hero
			// and init mapped to village.
			if (World.Instance.Character != null && !World.Instance.Character.isInTutorial)
			{
				EScreenID nextStart = World.Instance.Character.GoAfterLoadScr;
				if (nextStart == EScreenID.craft_hero)
					nextStart = EScreenID.village;
				if (nextStart == EScreenID.init)
					nextStart = EScreenID.village;
				if (LoginHandler.pendingScreen != null)
				{
					LoginHandler.pendingScreen.m_Screen = nextStart;
				}
				// ScreenToSend holds nextStart only while the PricesPacket is created and queued,
				// and is set back to invalid afterwards.
				Packet.ScreenToSend = nextStart;
				ServerHandler.QueuePacket(new	PricesPacket(),SendInitRequest);
				Packet.ScreenToSend = EScreenID.invalid;
			}
			else
			{
				// A new player or one in the tutorial goes to hero creation, after the intro when
				// the intro has not been shown yet.
				if (GoogleAnalytics.instance != null)
				{
					GoogleAnalytics.instance.TrackEvent("User", "Game", "FirstRun", 0);
				}

				// True on the 400x240 screen type, or on a display of exactly 960 by 640; when
				// true, the intro is skipped.
				bool skipIntro = (EScreenTypes.screen400x240 != (ScreenScaler.GetScreenType())?(Screen.width == 960?(Screen.height == 640):(false)):(true));
				if (skipIntro)
				{
					World.ShowScreen(EScreenID.craft_hero);
				}
				else if (!PlayerPrefs.HasKey("PLAYER_SHOWED_INTRO"))
				{
					World.ShowScreen(EScreenID.intro);
				}
				else
				{
					World.ShowScreen(EScreenID.craft_hero);
				}
			}
		}
		catch (Exception ex)
		{
			
			// Any exception in the dispatch is reported together with the modal-dialog state, and
			// World.ClearLocks runs.
			ErrorReportException.SentFormattedMSG("Error : " + ex + " " + ScreenBase.isActiveModalDialog, StackTraceUtility.ExtractStackTrace());
			World.ClearLocks();
		}
	}

	internal static void LoadLocaleByLink(System.Object sender, System.EventArgs e)
	{
		if (sender != null && sender is string)
		{
			string link = sender as string;
			World.Instance.StartNamedCoroutine("LoadLocaleByLink", link);
		}
	}

	internal static void SendInitRequest(System.Object sender, System.EventArgs e)
	{
		ServerHandler.QueuePacket(new MansionIndexPacket(), OnSetOnlineAction);
	}

	internal static void OnGoToTryLogin(System.Object sender, System.EventArgs e)
	{
		if (World.UseDebugLog)
			Debug.LogWarning("######################  GoToTryLogin   #######################");
		
		// When the tango id is already set, tango becomes the current type and its access token is
		// stored as the user name.
		if (World.UseTango && !World.Instance.tango.NeedSetTangoId)
		{
			authData.SetCurrentType(AuthProvider.tango);
			authData.userName = World.Instance.tango.tangoAccessToken;
		}

		// Without AUTH_DATA, the legacy user_mail and password prefs are turned into a mail
		// provider, which becomes the current type.
		if (PlayerPrefs.HasKey("AUTH_DATA") == false && PlayerPrefs.HasKey("user_mail") && PlayerPrefs.HasKey("password"))
		{
			System.EventHandler onDone = null;
			MailAuthInfo new_auth = new MailAuthInfo(onDone);
			new_auth.SetMail(PlayerPrefs.GetString("user_mail"));
			new_auth.SetPass(PlayerPrefs.GetString("password"));
			authData.AddProvider(AuthProvider.mail, new_auth);
			authData.SetCurrentType(AuthProvider.mail);
		}


		StartLoginFlow();
		
		if (World.UseDebugLog)
		{
			Debug.LogWarning("Use TANGO = " + World.UseTango);
			if (World.Instance.tango != null)
			{
				Debug.LogWarning("AccessTOken set = " + !string.IsNullOrEmpty(World.Instance.tango.tangoAccessToken));
			}
		}
	}

	internal static void StartLoginFlow()
	{
		// Resets the resource type filter and swaps in the cached windows atlas if one is present,
		// then checks the password and starts Login.
		ResourceHandler.useTypeFilter = false;
		UIBaseAtlas atlas = UIBaseAtlas.GetAtlasFromCache("windows_atlas");
		if (atlas != null)
		{
			World.Instance.ReplaceWindowAtlas(atlas);
		}
		World.Instance.CheckNewPass();
		Login();
	}

	internal static void OnSpinnerHide(System.Object sender, System.EventArgs e)
	{
		World.Instance.m_SpinnerHandler.OnSpinner("REG_LOGIN_CLICK", false);
	}
}
