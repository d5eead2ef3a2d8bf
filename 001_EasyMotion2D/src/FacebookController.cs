/*
 * Wraps a Facebook object for the game. Start initializes it, registers FacebookDelegate as the
 * result callback and restores the stored access token. The Login, Request and dialog methods
 * start Facebook coroutines, and results come back through FacebookDelegate. On an error that
 * method logs out; otherwise it stores the token and registers it with LoginHandler's auth data.
 * It then invokes the callback held in _clbk. Most members dereference mFacebook, so Start has to
 * run before they are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
    public static string FACEBOOK_APPLICATION_ID = "YOUR_FACEBOOK_APP_ID";
    
    public static string fb_accessToken = string.Empty;
    public static string fb_id = string.Empty;
    public static long accessExpires = 0;

    private Facebook mFacebook;
    private String result = string.Empty;
    /// <summary>
    /// Callback for the latest Login or Request; each such call overwrites it, and FacebookDelegate
    /// reports every result to it.
    /// </summary>
    GUIJalrizo.ElementBase.ClickEventDelegate _clbk;
    private int count = 0;


    private void Start()
    {
        mFacebook = Facebook.GetFacebook();
        mFacebook.Initialize( FACEBOOK_APPLICATION_ID );
        // The callback is given as this object's name plus the string "FacebookDelegate", which
        // matches the callback method below.
        mFacebook.SetResultDelegate( base.gameObject.name, "FacebookDelegate" );
        
        Load();
    }


    private void Authorize()
    {
        count = 0;
        // These three permission scopes are requested on every authorization.
        String[] scopes = new String[]{ "publish_stream", "read_stream", "offline_access" };
        StartCoroutine( mFacebook.Authorize( scopes ) );
    }


    public void OpenUrl( string url )
    {
        if( mFacebook == null || url == null || url == string.Empty )
        {
            if( World.UseDebugLog )
            {
                Debug.LogWarning( "OpenUrl ERROR = OpenUrl" );
            }

            return;
        }

        if( World.UseDebugLog )
        {
            Debug.LogWarning( "OpenUrl = " + url );
        }
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        StartCoroutine( mFacebook.Dialog( url, parameters ) );        
    }


    #region LOCAL DATA MANIPULATION METHODS
    /// <summary>
    /// Stores the current token in PlayerPrefs. Unless only_token is true, a non-empty token is
    /// also passed to LoginHandler's auth data: it is added as a new fb provider, or set as the
    /// facebook_token parameter of the existing one. An empty token is written to PlayerPrefs but
    /// not passed on.
    /// </summary>
    void Save( bool only_token )
    {
        String accessToken = mFacebook.fb_accessToken;

        PlayerPrefs.SetString( "access_token", accessToken );
        PlayerPrefs.Save();

        if( only_token ) { return; }

        if( accessToken != string.Empty )
        {
            if( !LoginHandler.authData.HasProvider( AuthProvider.fb ) )
            {
                var tNet = new FacebookAuthInfo( (EventHandler)null );

                tNet.SetFacebookToken( accessToken );

                LoginHandler.authData.AddProvider( AuthProvider.fb, tNet );
            }
            else
            {
                Dictionary<string, string> tPar = new Dictionary<string, string>();
                tPar.Add( "facebook_token", accessToken );

                LoginHandler.authData.SetParametrs( AuthProvider.fb, tPar );
            }
        }

    }

    void OnDestroy()
    {
        if( mFacebook != null )
        {
            Save( true );
        }
    }

    /// <summary>
    /// Restores the saved token into mFacebook and sets its expiry to 0; when the key is absent,
    /// GetString returns an empty string.
    /// </summary>
    void Load()
    {
        String accessToken = PlayerPrefs.GetString( "access_token" );
        long accessExpires = 0;

        mFacebook.fb_accessToken = accessToken;
        mFacebook.accessExpires = accessExpires;
    }
    #endregion


    #region CALLBACK METHODS
    /// <summary>
    /// A cancelled or skipped result clears the token first. A result containing "error" logs out
    /// and notifies _clbk. Any other result resets count, saves the token to PlayerPrefs and
    /// LoginHandler, and notifies _clbk with the raw result as both text and name.
    /// </summary>
    public void FacebookDelegate( String result )
    {
        this.result = result;

        if ( result == "cancelled" || result == "skipped" )
            mFacebook.fb_accessToken = string.Empty;

        if ( result.Contains( "error" ) )
        {
            Logout();

            if ( _clbk != null )
            {
                _clbk( null, new EventData( 0, result, result, null ) );
            }

            return;
        }

        count = 0;
        Save( false );

        if ( _clbk != null )
        {
            _clbk( null, new EventData( 0, result, result, null ) );            
        }

        if ( World.UseDebugLog )
        {
            Debug.Log( result );
        }
    }
    #endregion

    public void Login(GUIJalrizo.ElementBase.ClickEventDelegate _delegate) {

        if (World.UseDebugLog)
        {
            Debug.Log("-------------------------------- FB Login- session=" + mFacebook.sessionValid);
        }

        _clbk = _delegate;

        // An invalid session is logged out before authorizing again.
        if( !mFacebook.sessionValid )
        {
            mFacebook.Logout();
        }

        Authorize();
    }

    /// <summary>
    /// Authorizes without replacing _clbk, so the result goes to whichever callback was set last.
    /// </summary>
    public void Login( )
    {
        Authorize();
    }

    public void StartRequestFeed( string _message )
    {
        Dictionary<string, string> dict;

        Dictionary<string, string> _d = new Dictionary<string, string>();
        _d.Add( "message", _message );

        dict = _d;

        // Posts the message to the user's feed without changing _clbk, so the result goes to the
        // last registered callback.
        StartCoroutine( mFacebook.Request( "me/feed", dict, "POST" ) );
    }
    
    public void StartRequestMe( GUIJalrizo.ElementBase.ClickEventDelegate _delegate )
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        Request( _delegate, "me", dict, "GET" );
    }

    public void Request( GUIJalrizo.ElementBase.ClickEventDelegate _delegate, String graphPath, Dictionary< string, string > param, String method )
    {
        _clbk = _delegate;

        StartCoroutine( mFacebook.Request( graphPath, param, method ) );
    }

    public string GetAccessToken()
    {
        return mFacebook.fb_accessToken;
    }

    /// <summary>
    /// Clears the token and saves the empty value, so the next Load restores nothing.
    /// </summary>
    public void ResetAccessToken()
    {
        mFacebook.fb_accessToken = string.Empty;
        Save( false );
    }

    /// <summary>
    /// Clears and saves the token, then ends the Facebook session.
    /// </summary>
    public void Logout()
    {
        ResetAccessToken();

        if ( mFacebook != null )
        {
            mFacebook.Logout();
        }
    
    }
}

[Serializable]
public class FacebookOld 
{
}
