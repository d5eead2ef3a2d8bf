/*
 * Runs the Tango sign-in on a MonoBehaviour whose GameObject name is handed to the SDK, and SDK
 * replies arrive as string messages to methods named here. Start either goes on with an existing
 * session or shows a sign-in dialog. A successful sign-in fetches the profile, then the access
 * token, and SendAuthResult passes the result to LoginHandler.authData and to the one-shot
 * callback from Init or SilenceLogin. When another provider is already current, the token is first
 * checked on the server, and errors open retry, install or quit dialogs. After login, the server
 * binding, friend list, avatar downloads and messaging all use the same session, and the static
 * OnInitedFromBase event tells shared listeners when a server result is in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TangoSDK;
using SimpleJSON;

public class Tango : MonoBehaviour
{
 	/// <summary>
 	/// Tango account id of the signed-in player, taken from the first entry of the Profile array in
 	/// GetMyProfileCallback.
 	/// </summary>
 	public string accountId = string.Empty;
 	/// <summary>
 	/// Filled by GetAccessTokenCallback and sent in the user-exists and bind packets. It is also
 	/// stored as the tango auth parameter. An empty value counts as not signed in, both here and in
 	/// TangoAccountHandler.
 	/// </summary>
 	public string tangoAccessToken = string.Empty;
    /// <summary>
    /// First and last name of the first profile entry, joined by one space.
    /// </summary>
    public string tangoName = string.Empty;

    /// <summary>
    /// Set once the SDK reports an authenticated session. While it is false, the profile, token and
    /// friends requests send nothing, so no callback follows.
    /// </summary>
    public bool tangoIsInstalled = false;
    
    /// <summary>
    /// One-shot completion callback. SendAuthResult and OnServerAuthResponse invoke it and then
    /// clear it, so a later result with no new Init or SilenceLogin reaches nobody.
    /// </summary>
    EventHandler m_OnAuthenticated;
    
    private string m_Version;
    private string m_EnvironmentName;
    /// <summary>
    /// Sign-in dialog opened by ShowDialog; it is destroyed when the authenticate reply arrives.
    /// </summary>
    private GameObject m_Dialog;
    
    /// <summary>
    /// Static, so it outlives the trip out of the app to install Tango. On return,
    /// OnApplicationPause reopens the sign-in dialog and clears it.
    /// </summary>
    public static bool installMode = false;
    /// <summary>
    /// When set, the dialogs offer Back instead of WithoutTango, and Start shows the sign-in dialog
    /// even if the player skipped Tango before.
    /// </summary>
    internal static bool isTangoRequired;
    /// <summary>
    /// Set by LoginHandler.StartTango for a sign-in the player started. The server binding and
    /// the friends board that follow it wait for the login result (BindTangoIdOnServer) and run once per sign-in.
    /// </summary>
    internal static bool needDelayHint;
    
    /// <summary>
    /// Set when the server's user-exists check answers false. While it is set,
    /// OnTangoInitedInServer skips the friends request and the switch to the info board.
    /// </summary>
    public bool NeedSetTangoId = false;
    
    /// <summary>
    /// Static event shared by all instances, fired after server results so screens such as
    /// TangoAccountHandler can refresh.
    /// </summary>
    static EventHandler OnInitedFromBase;
    
	/// <summary>
	/// Becomes true when the player taps sign-in or TryAgain. Only then does a positive user-exists
	/// answer show the notice and fire OnInitedFromBase.
	/// </summary>
	bool m_UserAcceptAuthDialog = false;

    /// <summary>
    /// The event is static, so listeners stay referenced until they call RemoveSharedReadyHandler.
    /// </summary>
    internal static void AddSharedReadyHandler( EventHandler value )
    {
        OnInitedFromBase += value;
    }

    internal static void RemoveSharedReadyHandler( EventHandler value )
    {
        OnInitedFromBase -= value;
    }
		
	/// <summary>
	/// Stores the callback only; the flow itself starts from Unity's Start.
	/// </summary>
	internal void Init( EventHandler _callback )
	{
		m_OnAuthenticated = _callback;
	}
	
	/// <summary>
	/// Stores the callback and runs the Start checks at once, for a login started from code after
	/// the component is already running.
	/// </summary>
	internal void SilenceLogin ( EventHandler _callback )
	{
		m_OnAuthenticated = _callback;
		Start();
	}
	
    /// <summary>
    /// Unity calls this once; SilenceLogin calls it again to rerun the same checks.
    /// </summary>
    void Start()
    {
        // The GameObject name and the method name tell the SDK where to send its event messages.
        // The returned flag is not checked.
        bool result = SessionFactory.getSession().init("YOUR_TANGO_APP_ID", "YOUR_TANGO_APP_KEY", gameObject.name, "SdkEventHandler");

        // Already signed in: skip the dialog and go straight to the profile and token requests.
        if (SessionFactory.getSession().isAuthenticated())
        {
            tangoIsInstalled = true;
            m_Version = SessionFactory.getSession().getVersion();
            m_EnvironmentName = SessionFactory.getSession().getEnvironmentName();

            InitData();
        }
        else if (SessionFactory.getSession().tangoIsInstalled())
        {
            // Tango is installed but not signed in, so the player is asked.
            ShowDialog();
        }
		else if( isTangoRequired || PlayerPrefs.GetInt( "TangoAuthSkiped", 0 ) == 0 )
		{
			// Tango is required, or the player never chose WithoutTango (TangoAuthSkiped still 0),
			// so the player is asked anyway.
			ShowDialog();
		}
        else
        {
            // Not required and skipped before: fail without showing any dialog.
            SendAuthResult( false );
        }
    }
    
    
    /// <summary>
    /// Passes the SDK message unchanged to the session's fillActionMap.
    /// </summary>
    void ForwardUploadDetails(string message)
    {
        SessionFactory.getSession().fillActionMap(message);
    }
    
    void ShowDialog()
    {
        // The buttons depend on isTangoRequired: required gives WithTango and Back, optional gives
        // WithTango and WithoutTango. OnCloseTangoDialog handles both sets.
        WrapWndParams dlgParams = new WrapWndParams( 2201 );
        dlgParams.Caption = "Tango";
        dlgParams.text = Locale.GetText( 2201 );
        dlgParams.NoticeId = "ib_tango";
        dlgParams.sound = EDialogSound.ui_pop_up;
        if( isTangoRequired )
            dlgParams.Buttons = new ArrayList{ EButton.WithTango, EButton.Back };
        else
            dlgParams.Buttons = new ArrayList{ EButton.WithTango, EButton.WithoutTango };
        dlgParams.Style = OnCloseTangoDialog;
        m_Dialog = DialogManager.ShowDialogWindowNGUI( dlgParams );
    }
    
  	/// <summary>
  	/// WithoutTango records the skip and switches auth to guest, and Back only reports failure. Any
  	/// other button starts SDK authentication and holds TANGO_Lock with the spinner paused.
  	/// </summary>
  	bool OnCloseTangoDialog( object sender, EButton btn )
    {
        if (btn == EButton.WithoutTango || btn == EButton.Back)
        {
            if( btn == EButton.WithoutTango )
            {
                PlayerPrefs.SetInt("TangoAuthSkiped", 1);
                PlayerPrefs.Save();
                OnSkipAuth();
            }
            SendAuthResult(false);
            return true;
        }

        // Remembered so that OnServerAuthResponse shows its notice only for a sign-in the player
        // started.
        m_UserAcceptAuthDialog = true;        
        // The reply arrives at AuthenticateCallback by name.
        SessionFactory.getSession().authenticate("AuthenticateCallback");
        // Marks that TANGO_Lock is now held. The failure reply or the next app resume releases the
        // lock and clears this mark.
        m_ShowPauseAfterDestroyMsg = true;
        World.AddLock( "TANGO_Lock" );
        if( World.UseDebugLog )
  		    Debug.Log("############### OnCloseTangoDialog = " + btn);
        World.Instance.m_SpinnerHandler.Pause( "TANGO_Lock", true );
		
        return false;
    }
    
    /// <summary>
    /// Clears earlier auth values, switches LoginHandler.authData to a guest login with empty
    /// parameters, and stores the skip. From then on, Start fails silently unless Tango is
    /// required.
    /// </summary>
    void OnSkipAuth()
    {
        PlayerPrefs.SetInt("TangoAuthSkiped", 1);
        PlayerPrefs.Save();

        LoginHandler.authData.clearVars();
        LoginHandler.authData.SetCurrentType( AuthProvider.guest );
        LoginHandler.authData.SetParametrs( AuthProvider.guest, new Dictionary<string, string>() );
    }

    /// <summary>
    /// Sets World.UseTango first. On success with a provider already current (anything but
    /// AuthProvider.count), the token goes to the server and the callback waits for
    /// OnServerAuthResponse. Otherwise tango becomes the provider, with the token as its parameter.
    /// </summary>
    void SendAuthResult(bool rez)
    {
        if( World.UseDebugLog )
  		    Debug.Log("############### SendAuthResult = " + rez);
        World.UseTango = rez;
        if( rez )
		{
		    if( LoginHandler.authData.CurrentType() != AuthProvider.count )
		    {
			    OnAuthTangoFromOtherAccount();
			    // Returns before the callback runs, so OnServerAuthResponse has to invoke it.
			    return;
		    }
		    LoginHandler.authData.SetCurrentType( AuthProvider.tango );
          	LoginHandler.authData.SetParametrs( AuthProvider.tango, new Dictionary<string, string> { { "tango", tangoAccessToken } });
		}
        // Invoked with a null sender and args, then cleared, so it runs once per Init or
        // SilenceLogin.
        if (m_OnAuthenticated != null)
            m_OnAuthenticated.Invoke(null, null);
        m_OnAuthenticated = null;
    }
    
    private void OnAuthTangoFromOtherAccount()
    {
        Packet pkt = new TangoUserExistsPacket( tangoAccessToken );
		ServerHandler.QueuePacket( pkt, OnServerAuthResponse );
    }

    /// <summary>
    /// A bool sender is the server's user-exists answer, and a ServerResponse sender is an error.
    /// </summary>
    void OnServerAuthResponse( object sender, EventArgs e )
    {
		// Unity reports a destroyed component as null, so a reply that arrives after destruction
		// is dropped.
		if( this == null )
			return;
        if( sender is bool )
        {
            if( (bool)sender )
            {
                // Only for a sign-in the player started: show the notice and wake the shared
                // listeners.
                if( m_UserAcceptAuthDialog == true )
                {
                    DialogManager.ShowDialogWindowNGUI( new WrapWndParams( 2255 )
                    {
                        NoticeId = "ib_tango",
                        Caption = "Tango",
                        text = Locale.GetText( 2255 ),
                        sound = EDialogSound.ui_pop_up
                    } );

                    if( OnInitedFromBase != null )
                        OnInitedFromBase.Invoke( null, null );
                }

                LoginHandler.authData.SetCurrentType( AuthProvider.tango );
                LoginHandler.authData.SetParametrs( AuthProvider.tango, new Dictionary<string, string>() {{"tango", tangoAccessToken}});
            }
            else
            {
                // Later blocks the friends request in OnTangoInitedInServer.
                NeedSetTangoId = true;
            }
        }
        // Errors open the retry dialog and return before the callback, leaving m_OnAuthenticated
        // pending for a later result.
        if( sender is ServerResponse )
        {
            DisplayError( (ServerResponse)sender );
            return;
        }
        // Reached for bool senders and for any other sender that is not an error.
        if (m_OnAuthenticated != null)
            m_OnAuthenticated.Invoke(null, null);
        m_OnAuthenticated = null;
    }

    /// <summary>
    /// Releases TANGO_Lock and resumes the spinner, then maps the payload's reason to text.
    /// Example: reason OUT_OF_VALID_TIME_RANGE gives "Tango Authenticate Error: The Access Token
    /// has expired". A null payload, a missing reason or an unknown reason gives "Tango
    /// Authenticate Error: Unexpected error."
    /// </summary>
    private void DisplayError( ServerResponse error )
    {
        World.RemoveLock( "TANGO_Lock" );
        World.Instance.m_SpinnerHandler.Pause( "TANGO_Lock", false );
        Dictionary<string, string> tangoErrors = new Dictionary<string, string>()
        {
            {"EXPIRED_SDK_TOKEN" , "The SDK Token inside the Access Token has expired "},
            {"CORRUPTED_SDK_TOKEN", "The SDK Token inside the Access Token has been corrupted"},
            {"CORRUPTED_ACCESS_TOKEN", "The Access Token has been corrupted"},
            {"UNAUTHORIZED_APPID", "The Application ID in the SSL certificate does not match the one in the SDK Token"},
            {"OUT_OF_VALID_TIME_RANGE", "The Access Token has expired"},
            {"TANGO_CONNECTION_TIME_OUT", "Connection to Tango server time out"}
        };

        string errorText = string.Empty;
        if( error.Payload != null && ( (Dictionary<string, object>)error.Payload ).ContainsKey( "reason" ) )
        {
            string reason = ( (Dictionary<string, object>)error.Payload )[ "reason" ].ToString();
            if( tangoErrors.ContainsKey( reason ) )
                errorText = tangoErrors[ reason ];
        }
        if( errorText != string.Empty )
            errorText = "Tango Authenticate Error: " + errorText;
        else
            errorText = "Tango Authenticate Error: Unexpected error.";

        WrapWndParams dlgParams = new WrapWndParams( 6666 );
        dlgParams.NoticeId = "ib_tango";
        dlgParams.Caption = "Tango Error";
        dlgParams.text = errorText;
        dlgParams.sound = EDialogSound.ui_pop_up;
        dlgParams.Buttons = new ArrayList{ EButton.TryAgain, EButton.Exit };
        dlgParams.Style = ErrorDialogCallback;

        DialogManager.ShowDialogWindowNGUI( dlgParams );
    }

    /// <summary>
    /// TryAgain resets the SDK session and restarts sign-in through OnResetSession. Any other
    /// button quits the app.
    /// </summary>
    bool ErrorDialogCallback( object sender, EButton btn )
    {
        if( btn == EButton.TryAgain )
        {
            m_UserAcceptAuthDialog = true;
            SessionFactory.getSession().resetAuthentication("OnResetSession");
            m_ShowPauseAfterDestroyMsg = true;
            if( World.UseDebugLog )
                Debug.Log("############### OnCloseTangoDialog = " + btn);

            return true;
        }
        else
        {
            Application.Quit();
            return true;
        }
    }
    
    /// <summary>
    /// Re-inits the session with the same arguments as Start, then reopens the sign-in dialog.
    /// </summary>
    void OnResetSession(string message)
    {
        SessionFactory.getSession().init("YOUR_TANGO_APP_ID", "YOUR_TANGO_APP_KEY", gameObject.name, "SdkEventHandler");
        ShowDialog();
    }
    
    /// <summary>
    /// Parses the SDK event and, only when debug logging is on, logs its code and content; nothing
    /// else reacts to it.
    /// </summary>
    void SdkEventHandler(string message)
    {
        if( World.UseDebugLog )
  		    Debug.Log("############### SdkEventHandler = " + message);
        TangoSDK.Event evt = new TangoSDK.Event(message);
        if( World.UseDebugLog )
            Debug.Log("eventCode: " + evt.getEventCode());
        if( World.UseDebugLog )
            Debug.Log("content: " + evt.getContent());
    }

    /// <summary>
    /// True while TANGO_Lock is held for a sign-in that is in progress.
    /// </summary>
    private bool m_ShowPauseAfterDestroyMsg = false;

    void AuthenticateCallback(string message)
    {
        if( this == null )
            return;

        TangoSDK.Response response = new TangoSDK.Response(message);

		if(World.UseDebugLog)
			Debug.LogWarning(message);
		if(World.UseDebugLog)
		    Debug.Log("############### AuthenticateCallback = " + response.errorCode);

        // Success goes on the same way as an existing session in Start: profile first, then token.
        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            if (m_Dialog != null)
                Destroy(m_Dialog);
            
            tangoIsInstalled = true;
            if(World.UseDebugLog)
                Debug.Log(response.result);

            m_Version = SessionFactory.getSession().getVersion();
            m_EnvironmentName = SessionFactory.getSession().getEnvironmentName();
            InitData();
        }
        else
        {
            if( m_Dialog != null)
                Destroy(m_Dialog);

			if(World.UseDebugLog)
			    Debug.Log("############### 222222222222222 AuthenticateCallback = " + response.errorCode);
			// Releases the lock only if the sign-in tap took it.
			if( m_ShowPauseAfterDestroyMsg )
			{
				m_ShowPauseAfterDestroyMsg = false;
			    World.RemoveLock( "TANGO_Lock" );
                World.Instance.m_SpinnerHandler.Pause( "TANGO_Lock", false );
			}

            // The SDK error code doubles as the dialog id, and the SDK's own error text is shown
            // as is.
            WrapWndParams dlgParams = new WrapWndParams( (int)response.errorCode );
            dlgParams.Caption = Locale.GetText(728);
            dlgParams.text = response.errorText;
            dlgParams.NoticeId = "ib_tango";
            dlgParams.sound = EDialogSound.ui_pop_up;
            // Authorization-request errors offer InstallTango. Other errors offer only Back when
            // Tango is required, or Exit and WithoutTango when it is optional.
            if( isTangoRequired )
            {
                if( response.errorCode == ErrorCode.GERROR_PLATFORM_AUTHORIZATION_REQUEST )
                    dlgParams.Buttons = new ArrayList{ EButton.InstallTango, EButton.Back };
                else
                    dlgParams.Buttons = new ArrayList{ EButton.Back };
            }
            else
            {
                if( response.errorCode == ErrorCode.GERROR_PLATFORM_AUTHORIZATION_REQUEST )
                    dlgParams.Buttons = new ArrayList{ EButton.InstallTango, EButton.WithoutTango };
                else
                    dlgParams.Buttons = new ArrayList{ EButton.Exit, EButton.WithoutTango };
            }            
            dlgParams.Style = AuthErrorDialogCallback;
            DialogManager.ShowDialogWindowNGUI( dlgParams );
        }
    }
    
    /// <summary>
    /// WithoutTango also switches to guest, and Back only reports failure. InstallTango starts the
    /// install, and any other button, such as Exit, quits.
    /// </summary>
    bool AuthErrorDialogCallback( object sender, EButton btn )
    {
        if (btn == EButton.WithoutTango || btn == EButton.Back)
        {
            if( btn == EButton.WithoutTango )
                OnSkipAuth();
            SendAuthResult(false);
            return true;
        }
        
        if (btn == EButton.InstallTango)
        {
            InstallTangoApp();
            return true;
        }
        else
        {
            Application.Quit();
            return true;
        }
    }

    
    
    /// <summary>
    /// Starts the chain profile, then token, then SendAuthResult.
    /// </summary>
    void InitData()    
    {
        GetMyProfile();
    }
    
    /// <summary>
    /// The profile and token requests here and the friends request below are each sent only when
    /// tangoIsInstalled is set.
    /// </summary>
    void GetMyProfile()
    {        
        if (tangoIsInstalled)
            SessionFactory.getSession().getMyProfile("GetMyProfileCallback");        
    }
    
    void GetAccessToken()
    {
        if (tangoIsInstalled)
            SessionFactory.getSession().getAccessToken("GetAccessTokenCallback");        
    }
    
    /// <summary>
    /// Replies go to GetFriendsCallback, which fills the character's Tango friend list.
    /// </summary>
    internal void RequestFriends()
    {
        if (tangoIsInstalled)
            SessionFactory.getSession().getFriendsProfiles("GetFriendsCallback");        
    }
    
    /// <summary>
    /// installMode makes the return to the app reopen the sign-in dialog.
    /// </summary>
    internal void InstallTangoApp()
    {
        installMode = true;
        SessionFactory.getSession().installTango();
    }
    
    /// <summary>
    /// On resume, reopens the dialog after an install and releases TANGO_Lock if a sign-in still
    /// holds it.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (!isPause )
        {
            if (installMode)
            {
                ShowDialog();
                installMode = false;
            }
            if( m_ShowPauseAfterDestroyMsg )
            {
                m_ShowPauseAfterDestroyMsg = false;
                World.RemoveLock( "TANGO_Lock" );
                World.Instance.m_SpinnerHandler.Pause( "TANGO_Lock", false );
            }
        }
    }
    
    /// <summary>
    /// Reads the first entry of the Profile array. Success goes on to the token request, and
    /// failure reports false.
    /// </summary>
    void GetMyProfileCallback(string message)
    {
        TangoSDK.Response response = new TangoSDK.Response(message);

        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            JSONNode info = JSON.Parse(response.result);

            accountId = (string)info["Profile"][0]["AccountId"];

            tangoName =  (string)info["Profile"][0]["FirstName"] + " " + (string)info["Profile"][0]["LastName"];
			
            if( World.UseDebugLog )
                Debug.LogWarning("MY TANGOID = " + accountId);
            
            GetAccessToken();
        }
        else
        { 
            SendAuthResult(false);
        }

    }
    
    /// <summary>
    /// The token comes from the Token field, and success ends the sign-in with
    /// SendAuthResult(true).
    /// </summary>
    void GetAccessTokenCallback(string message)
    {
        TangoSDK.Response response = new TangoSDK.Response(message);

        if( World.UseDebugLog )
  		    Debug.Log("############### GetAccessTokenCallback = " + message);
        if( World.UseDebugLog )
            Debug.Log("############### GetAccessTokenCallback = " + response.errorCode);
        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            JSONNode info = JSON.Parse(response.result);
            tangoAccessToken = (string)info["Token"];
            World.UseTango = true;
            SendAuthResult(true);
        }
        else
        {
            SendAuthResult(false);
        }

    }
    
     /// <summary>
     /// Builds Friend entries, appends them to the character's list, then starts the avatar
     /// downloads.
     /// </summary>
     void GetFriendsCallback(string message)
    {
        TangoSDK.Response response = new TangoSDK.Response(message);

        if(World.UseDebugLog)
		    Debug.LogWarning(message);
        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            JSONNode info = JSON.Parse(response.result);

            for (int i = 0; i < info["Friends"].Count; i++ )
            {
                if(World.UseDebugLog)
                    Debug.LogWarning(info["Friends"][i]);
                string accountid = (string)info["Friends"][i]["AccountId"];
                JSONArray arr = info["Friends"][i]["SupportedPlatforms"].AsArray;
                // This friend's platform names, lower-cased and without duplicates.
                List<string> friendSupportedPlatforms = new List<string>();
                foreach (JSONNode elem in arr)
                {
                    if (!friendSupportedPlatforms.Contains(((string)elem).ToLower()))
                        friendSupportedPlatforms.Add(((string)elem).ToLower());
                }
                // A friend is skipped if any platform it lists is missing from
                // GameSettings.tangoPlatforms. Example: a friend listing iOS and Android, with
                // tangoPlatforms holding only android, is skipped at the ios check. A friend
                // listing only Android is kept.
                if (friendSupportedPlatforms.Contains("ios") &&
                    !GameSettings.tangoPlatforms.Contains("ios"))
                {
                    continue;
                }
                if (friendSupportedPlatforms.Contains("android") && 
                    !GameSettings.tangoPlatforms.Contains("android"))
                {
                    continue;
                }
                    

                Friend newFriend = new Friend();
                newFriend.socialType = ESocialType.tango;
                // Each kept friend is marked as a friend, and inGame comes from AppInstalled.
                newFriend.isMyFriend = true;
                newFriend.socialName = (string)info["Friends"][i]["FirstName"] + " " + (string)info["Friends"][i]["LastName"];
                newFriend.socialId = accountid;
                newFriend.socialAvatarUrl = (string)info["Friends"][i]["ProfilePhotoUrl"];
                newFriend.inGame = info["Friends"][i]["AppInstalled"].AsBool;

                // Keeps only ios and android, lower-cased; unlike the list above, duplicates are
                // not removed.
                List<string> tmpSupportedPlatforms = new List<string>();
                foreach (JSONNode elem in arr)
                {
                    string curElem = ((string)elem).ToLower();
                    if (curElem == "ios" || curElem == "android")
                        tmpSupportedPlatforms.Add(curElem);
                }
                newFriend.tangoSupportedPlatforms = tmpSupportedPlatforms;

                World.GetCharacter().TangoSocialFriendList.AddFriend(newFriend);

            }

			// Started after the loop, so all the new entries are already in the list.
			StartCoroutine(LoadImage ());
        }
        else
        {
            if(World.UseDebugLog)
                Debug.Log(response.errorCode);
            if(World.UseDebugLog)
			    Debug.Log(response.errorText);
        }

    }

    /// <summary>
    /// Downloads avatars one after another, polling once per frame, for every friend in the list,
    /// not only the ones just added.
    /// </summary>
    IEnumerator LoadImage()
    {
        foreach (Friend friend in World.GetCharacter().TangoSocialFriendList.GetFriends())
        {
            WWW www = new WWW(friend.socialAvatarUrl);
            while (!www.isDone)
            {
                yield return 0;
            }
            friend.socialAvatar = new Texture2D(100, 100);
            friend.socialAvatar = www.texture;
        }
    }

    /// <summary>
    /// Sends one message to a single recipient. The link opens a web page on any platform, and on
    /// iOS and Android the app's own scheme (ServerHandler.PackageName followed by ://). The reply
    /// goes to PrintCallbackInvite.
    /// </summary>
    internal void SendInviteToFriend( string friendId )
    {
        List<string> recipients = new List<string>();
        recipients.Add(friendId);

        string text =   Locale.GetText( 2173 );
        string mediaURL =   "http://game.example/images/tango_logo_invite.png";
        string linkCaption = Locale.GetText( 2174 );
        string linkName = Locale.GetText( 2175 );
        
        Dictionary<TangoSDK.Platform, MessagingAction> messagesActionData = new Dictionary<Platform, MessagingAction>(); 
        messagesActionData.Add(Platform.any, new MessagingAction(linkName, "http://game.example/play", "text/url"));
        messagesActionData.Add(Platform.ios, new MessagingAction(linkName, ServerHandler.PackageName + "://", "text/url"));
        messagesActionData.Add(Platform.android, new MessagingAction(linkName, ServerHandler.PackageName + "://", "text/url"));
        uint messageID = SessionFactory.getSession().sendMessageToRecipients(recipients, text, mediaURL, linkCaption, messagesActionData, "PrintCallbackInvite");
    }
    
    /// <summary>
    /// The given message is passed as the link caption, while the body is fixed localized text and
    /// no media is attached. The result goes to PrintCallbackMessage.
    /// </summary>
    internal void SendMessageToFriend( string friendId, string message )
    {
        List<string> recipients = new List<string>();
        recipients.Add(friendId);

        string text = Locale.GetText( 2189 );
        string linkName = message;
        
        Dictionary<TangoSDK.Platform, MessagingAction> messagesActionData = new Dictionary<Platform, MessagingAction>(); 
        messagesActionData.Add(Platform.any, new MessagingAction("", "http://game.example/play", "text/url"));
        messagesActionData.Add(Platform.ios, new MessagingAction("", ServerHandler.PackageName + "://", "text/url"));
        messagesActionData.Add(Platform.android, new MessagingAction("", ServerHandler.PackageName + "://", "text/url"));
        uint messageID = SessionFactory.getSession().sendMessageToRecipients(recipients, text, null, linkName, messagesActionData, "PrintCallbackMessage");
    }
    
    /// <summary>
    /// Does nothing when SessionFactory returns no session. It is called by OnApplicationQuit and
    /// TangoAccountHandler, and OnDestroy repeats the same steps.
    /// </summary>
    internal static void UninitSession()
    {
        TangoSDK.Session session = SessionFactory.getSession();
        if (session != null)
            session.uninit();
    }

    void OnApplicationQuit()
    {
        UninitSession();
    }

    /// <summary>
    /// Shows a success or failure notice for SendMessageToFriend; invites use the same failure
    /// notice.
    /// </summary>
    void PrintCallbackMessage(string message)
    {
        TangoSDK.Response response = new TangoSDK.Response(message);

        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            DialogManager.ShowDialogWindowNGUI( new WrapWndParams( 2184 )
            {
                NoticeId = "ib_tango",
                Caption = "Tango",
                text = Locale.GetText( 2184 ),
                sound = EDialogSound.ui_pop_up
            } );
        }
        else
        {
            DialogManager.ShowDialogWindowNGUI( new WrapWndParams( 2185 )
            {
                NoticeId = "ib_tango",
                Caption = "Tango",
                text = Locale.GetText( 2185 ),
                sound = EDialogSound.ui_pop_up
            } );
        }
    }

    /// <summary>
    /// The same for invites, with their own success notice.
    /// </summary>
    void PrintCallbackInvite(string message)
    {
        TangoSDK.Response response = new TangoSDK.Response(message);

        if (response.errorCode == TangoSDK.ErrorCode.NO_ERROR)
        {
            DialogManager.ShowDialogWindowNGUI( new WrapWndParams( 2183 )
            {
                NoticeId = "ib_tango",
                Caption = "Tango",
                text = Locale.GetText( 2183 ),
                sound = EDialogSound.ui_pop_up
            } );
        }
        else
        {
            DialogManager.ShowDialogWindowNGUI( new WrapWndParams( 2185 )
            {
                NoticeId = "ib_tango",
                Caption = "Tango",
                text = Locale.GetText( 2185 ),
                sound = EDialogSound.ui_pop_up
            } );
        }
    }

    /// <summary>
    /// Called on the login result of a Tango session: binds the Tango id on the server once per
    /// sign-in, and OnTangoInitedInServer then handles the answer.
    /// </summary>
    internal void BindTangoIdOnServer()
    {
        // Cleared before the packet is queued, so further calls do nothing until OnTangoIdSet sets
        // it again for a temporary user.
        if( !needDelayHint )
            return;
        needDelayHint = false;
        Packet pkt = new SetTangoIdPacket( tangoAccessToken );
        ServerHandler.QueuePacket( pkt, OnTangoIdSet );
    }

    /// <summary>
    /// The login result is applied by now: a new player goes on to make his hero, and the friends
    /// board waits for a login with the hero.
    /// </summary>
    private void OnTangoIdSet(object sender, System.EventArgs e)
    {
        if( World.IsTempUser() )
        {
            needDelayHint = true;
            return;
        }
        OnTangoInitedInServer( sender, e );
    }

    /// <summary>
    /// A false bool sender turns Tango off and returns without firing OnInitedFromBase. A null
    /// sender or any other sender goes on.
    /// </summary>
    internal void OnTangoInitedInServer(object sender, System.EventArgs e)
    {
        if( this == null )
            return;
        if( sender != null && sender is bool )
        {
            if(World.UseDebugLog)
                Debug.LogWarning( "####################### OnTangoInitedInServer = " + ( bool )sender );
            if( (bool)sender == false )
            {
                World.UseTango = false;
                return;
            }
        }  
        // With Tango on and a token present, tango becomes the auth provider.
        if( World.UseTango && World.Instance.tango != null && !string.IsNullOrEmpty(World.Instance.tango.tangoAccessToken) )
        {
            LoginHandler.authData.SetCurrentType( AuthProvider.tango );
            LoginHandler.authData.SetParametrs( AuthProvider.tango, new Dictionary<string, string>() { { "tango", tangoAccessToken } });
        }
        // The same test with NeedSetTangoId clear: request friends and store the info board as the
        // last screen.
        if( World.UseTango && World.Instance.tango != null && !string.IsNullOrEmpty(World.Instance.tango.tangoAccessToken) && !NeedSetTangoId )
        {
            World.Instance.tango.RequestFriends();
            InfoboardHandler.currWndID = 2;
            InfoboardHandler.currFrWndID = 0;
            PlayerPrefs.SetInt("LastScreen", (int)EScreenID.inf_board);
        }
        // Shared listeners are told of every outcome that gets this far.
        if (OnInitedFromBase != null)
            OnInitedFromBase.Invoke(null, null);
    }
    
    /// <summary>
    /// False when there is no session.
    /// </summary>
    internal static bool IsTangoAuthenticated
    {
        get
        {
            TangoSDK.Session session = SessionFactory.getSession();
            if (session != null)
                return session.isAuthenticated();
            else
                return false;
        }
    }
    
    /// <summary>
    /// Ends the SDK session when this component is destroyed, as OnApplicationQuit does.
    /// </summary>
    void OnDestroy()
    {
        TangoSDK.Session session = SessionFactory.getSession();
        if (session != null)
            session.uninit();
    }
}
